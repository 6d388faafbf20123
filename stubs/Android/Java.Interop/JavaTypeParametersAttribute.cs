// Stand-in for Mono.Android's Java.Interop.JavaTypeParametersAttribute: names the Java generic type
// parameters of a bound member.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	public sealed class JavaTypeParametersAttribute : Attribute
	{
		public JavaTypeParametersAttribute(string[] typeParameters)
		{
			TypeParameters = typeParameters;
		}

		public string[] TypeParameters { get; private set; }
	}
}
