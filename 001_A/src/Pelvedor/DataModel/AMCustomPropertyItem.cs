/*
 * Holds one custom key/value property attached to an application item id, and shows all three
 * values when debugging or printed.
 */
using System;

namespace Pelvedor.DataModel
{
	[System.Diagnostics.DebuggerDisplay("{Key} = {Value}")]
	class AMCustomPropertyItem
	{
		public Guid ApplicationItemId { get; set; }
		public string Key { get; set; }
		public string Value { get; set; }

		public override string ToString()
		{
			return string.Format("ApplicationItemId: {0} > '{1}' = '{2}'", this.ApplicationItemId, this.Key, this.Value);
		}
	}
}
