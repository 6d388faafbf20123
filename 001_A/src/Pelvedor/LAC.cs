/*
 * Writes an expression's result as text into a control's Value, but only while the control is
 * visible, for both A and B calls.
 */
using System.Collections;
using Pelvedor.Scripting;

namespace Pelvedor
{
	sealed class LAC: IAC
	{

		#region Constructors
		public LAC (ControlProxy controlProxy, LDC expression)
			: base (controlProxy, expression)
		{
		}
		#endregion


		#region Public methods
		public override void A (object source)
		{
			if (C.Visible)
				Update (source, false);
		}

		public override void B (object source)
		{
			if (C.Visible)
				Update (source, true);
		}


		public void Update (object source, bool sourceIsEnabled)
		{
			var controlProxy = C;
			if (controlProxy == null)
				return;

			var val = expression.A (source);
			// A list result shows only its first item, and an empty list shows an empty string;
			// for example, [3, 5] gives "3".
			var collection = val as IList;
			if (collection != null)
				val = collection.Count > 0 ? collection [0] : string.Empty;

			// A null result becomes an empty string.
			controlProxy.Value = val == null ? string.Empty : val.ToString ();
		}
		#endregion

	}
}
