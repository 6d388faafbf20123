using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Base of the app's data model objects (items, lists, tables, fields, content). The public
	/// read/write properties of a subclass are filled by name from data rows (DBHelper.ConvertTo).
	/// </summary>
	internal class AMObject : IAMObject
	{
		public Guid Id { get; set; }
	}
}
