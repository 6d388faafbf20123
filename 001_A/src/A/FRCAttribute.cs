using System;

namespace A
{
	/// <summary>
	/// A GUID identity tag, the same shape as AppmachineIDAttribute; no scanner of this runtime
	/// reads it, so it only records the id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class FRCAttribute : Attribute
	{
		public FRCAttribute(string id) : this(id, null)
		{
		}

		public FRCAttribute(string id, string name)
		{
			ID = new Guid(id);
			Name = name;
		}

		public Guid ID { get; private set; }
		public string Name { get; private set; }
	}
}
