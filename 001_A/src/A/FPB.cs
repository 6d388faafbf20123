/*
 * Sets a control's visibility from a value: A and B both pass it through cwm.A, then DBBool, into
 * Visible.
 */
using Pelvedor.Scripting;

namespace A
{
	internal sealed class FPB : BPB
	{
		public FPB (ControlProxy control, MSB owner) : base (control, owner)
		{
		}

		public override void A (object value)
		{
			this.C (value);
		}

		public override void B (object value)
		{
			this.C (value);
		}

		public void C (object value)
		{
			base.C.Visible = global::MitaDex.Global.DBBool (cwm.A (value));
		}
	}
}
