/*
 * Pushes a value into a proxied control as text; A and B hand it to C only while the control is
 * visible.
 */
using Pelvedor.Scripting;

namespace A
{
	internal sealed class DPB : BPB
	{
		public DPB (ControlProxy control, MSB owner) : base (control, owner)
		{
		}

		public override void A (object value)
		{
			if (base.C.Visible) {
				this.C (value, false);
			}
		}

		public override void B (object value)
		{
			if (base.C.Visible) {
				this.C (value, true);
			}
		}

		public void C (object value, bool flag)
		{
			ControlProxy control = base.C;
			if (control == null) {
				return;
			}
			object result = cwm.A (value);
			// A null conversion result is written as an empty string rather than calling ToString
			// on null.
			control.Value = ((result == null) ? string.Empty : result.ToString ());
		}
	}
}
