using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks what scripts see as the property Name of an item: a C# property, or a static method
	/// taking the item, as its getter (Setter false) or, with the value as second argument, as its
	/// setter (Setter true).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
	internal sealed class ScriptPropertyAttribute : Attribute
	{
		public ScriptPropertyAttribute(string name)
		{
			Name = name;
		}

		public ScriptPropertyAttribute(string name, bool setter)
		{
			Name = name;
			Setter = setter;
		}

		public string Name { get; private set; }

		public bool Setter { get; private set; }
	}
}
