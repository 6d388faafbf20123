/*
 * Drives a control's Visible flag from a bound value: A and B both pass it through cyi.A, then
 * DBBool.
 */
using Pelvedor.Scripting;

namespace A
{
	internal sealed class SPB: OPB
	{
		public SPB(ControlProxy control, PSB binding) : base(control, binding)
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
			base.C.Visible = global::MitaDex.Global.DBBool(cyi.A(value));
		}
	}
}
