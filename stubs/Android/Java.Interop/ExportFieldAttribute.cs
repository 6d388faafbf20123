// Stand-in for Mono.Android.Export's Java.Interop.ExportFieldAttribute: marks a static method whose result Java sees
// as a static field of the given name (a Parcelable's "CREATOR"). Parcel.ReadParcelable finds the creator by it.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed partial class ExportFieldAttribute : Attribute
	{
		public ExportFieldAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
