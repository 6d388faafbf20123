using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a method that scripts may call, under Name when it is given, else under the method's
	/// own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class ScriptMethodAttribute : Attribute
	{
		public ScriptMethodAttribute()
		{
		}

		public ScriptMethodAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
