// Stand-in for Mono.Android's Android.Content.ComponentName: the package and class of an app component.
using System;

namespace Android.Content
{
	public sealed partial class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public ComponentName(Context pkg, string cls) : this(pkg.PackageName, cls)
		{
		}

		public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName ?? Android.App.Application.PackageNameOfApp, Java.Lang.Class.FromType(cls).Name)
		{
		}

		public string PackageName { get; }

		public string ClassName { get; }

		/// <summary>The .NET type the class name stands for, or null when it names none here.</summary>
		internal Type Type
		{
			get { return ClassName == null ? null : Type.GetType(ClassName, false); }
		}

		public string FlattenToString()
		{
			return PackageName + "/" + ClassName;
		}

		public override bool Equals(object obj)
		{
			return obj is ComponentName c && c.PackageName == PackageName && c.ClassName == ClassName;
		}

		public override int GetHashCode()
		{
			return (PackageName ?? "").GetHashCode() * 31 + (ClassName ?? "").GetHashCode();
		}

		public override string ToString()
		{
			return "ComponentInfo{" + FlattenToString() + "}";
		}
	}
}
