// Part of the JNI stand-in (no Mono.Android counterpart): marks a class of this assembly as the in-process
// implementation of a Java class, since there is no Java VM to run the Java library. The JNI stand-in
// reaches its members by the Java name and signature of their [Register] attributes.
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class JavaClassAttribute : Attribute
	{
		public JavaClassAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public string[] Implements { get; set; }
	}
}
