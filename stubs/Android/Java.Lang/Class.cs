// Stand-in for Mono.Android's Java.Lang.Class: a class seen from Java. Here it wraps the .NET type, and its
// Name is the type's assembly-qualified name, so that Type.GetType turns it back.
using System;

namespace Java.Lang
{
	public sealed partial class Class : Object
	{
		Class(Type type)
		{
			Type = type;
		}

		public Type Type { get; }

		public string Name
		{
			get { return Type.AssemblyQualifiedName; }
		}

		public static Class FromType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			return new Class(type);
		}
	}
}
