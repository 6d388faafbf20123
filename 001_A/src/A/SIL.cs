/*
 * Writes the value H.PE gives for a source into the control's Value as text, but only while the
 * control is visible.
 */
using System.Collections;

using Pelvedor.Scripting;

namespace A
{
	internal sealed class SIL : CIL
	{
		public SIL(ControlProxy h, BPL o)
			: base(h, o)
		{
		}

		public override void Q(object source)
		{
			if (base.U.Visible)
			{
				U(source, false);
			}
		}

		public override void Y(object source)
		{
			if (base.U.Visible)
			{
				U(source, true);
			}
		}

		public void U(object source, bool force)
		{
			var control = base.U;
			if (control == null) return;

			var value = H.PE(source);
			if (value is IList)
			{
				var list = (IList)value;
				// A list shows only its first item, and an empty list becomes empty text.
				value = list.Count > 0 ? list[0] : string.Empty;
			}
	
			control.Value = value == null ? string.Empty : value.ToString();
		}
	}
}
