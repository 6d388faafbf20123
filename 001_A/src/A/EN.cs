using System;

namespace A
{
	/// <summary>
	/// The GUID identity of a class in this runtime version: NZL.Initialize maps ID to the class.
	/// A class may carry several ids. The text must be a GUID.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class EN : Attribute
	{
		public EN(string id) : this(id, null)
		{
		}

		public EN(string id, string name)
		{
			ID = new Guid(id);
			Name = name;
		}

		public Guid ID { get; private set; }
		public string Name { get; private set; }
	}
}
