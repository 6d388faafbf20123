// Stand-in for Mono.Android's Java.Interop.ExportAttribute: publishes a managed method to Java under a name.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute()
		{
		}

		public ExportAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public string SuperArgumentsString { get; set; }

		public Type[] Throws { get; set; }
	}
}
