namespace System
{
	/// <summary>
	/// Gives the class a fixed GUID identity: TypeRepository.RegisterTypes maps ID to the class, so
	/// that it can be created by that id. A class may carry several ids. The text must be a GUID.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal class AppmachineIDAttribute : Attribute
	{
		public AppmachineIDAttribute(string id) : this(id, null)
		{
		}

		public AppmachineIDAttribute(string id, string name)
		{
			ID = new Guid(id);
			Name = name;
		}

		public Guid ID { get; private set; }
		public string Name { get; private set; }
	}
}
