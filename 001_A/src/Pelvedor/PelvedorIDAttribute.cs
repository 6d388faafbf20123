using System;

namespace Pelvedor
{
	/// <summary>
	/// The GUID identity of a framework class; it is an AppmachineIDAttribute, so
	/// TypeRepository.RegisterTypes maps the id to the class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class PelvedorIDAttribute : AppmachineIDAttribute
	{
		public PelvedorIDAttribute(string id) : base(id)
		{
		}

		public PelvedorIDAttribute(string id, string name) : base(id, name)
		{
		}
	}
}
