// Stand-in for Mono.Android's Android.Runtime.RegisterAttribute: ties a managed type or member to the
// Java name (and, for members, the JNI signature and connector) it binds. The JNI stand-in reads it to
// find a Java class's declared members and to reach a managed implementation through its connector.
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method
		| AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, string signature, string connector)
			: this(name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; private set; }

		public string Signature { get; set; }

		public string Connector { get; set; }

		public bool DoNotGenerateAcw { get; set; }

		public int ApiSince { get; set; }
	}
}
