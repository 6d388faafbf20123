using System;

namespace Pelvedor
{
	/// <summary>
	/// Tags the class with a widget name and display id, the same shape as WidgetAttribute;
	/// no scanner of this runtime reads it, so it only records them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class UseCacheUsageAttribute : Attribute
	{
		public UseCacheUsageAttribute(string name) : this(name, 0, "default")
		{
		}

		private UseCacheUsageAttribute(string name, int weergaveId, string weergave)
		{
			Name = name;
			WeergaveId = weergaveId;
			Weergave = weergave;
		}

		public string Name { get; private set; }
		public int WeergaveId { get; private set; }
		public string Weergave { get; private set; }
	}
}
