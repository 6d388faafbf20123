/*
 * Shows or hides a control according to a bound value.
 */
using A;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class XPB : TPB
	{
		public XPB(ControlProxy control, USB binding) : base(control, binding)
		{
		}

		public override void A(object value)
		{
			this.C(value);
		}

		public override void B(object value)
		{
			this.C(value);
		}

		public void C(object value)
		{
			// Both update paths convert through cxv.A, then DBBool decides visibility.
			base.C.Visible = global::MitaDex.Global.DBBool(cxv.A(value));
		}
	}
}
