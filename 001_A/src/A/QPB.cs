/*
 * Writes a bound value into a visible control's Value as text; both A and B route through C,
 * skipping hidden controls.
 */
using Pelvedor.Scripting;

namespace A
{
	internal sealed class QPB: OPB
	{
		public QPB(ControlProxy control, PSB binding) : base(control, binding)
		{
		}
		
		public override void A(object value)
		{
			
			if (base.C.Visible)
			{
				this.C(value, false);
			}
		}
		
		public override void B(object value)
		{
			
			if (base.C.Visible)
			{
				this.C(value, true);
			}
		}
		public void C(object value, bool isUpdate)
		{
			ControlProxy control = base.C;
			if (control != null)
			{
				object obj = cyi.A(value);
				// A null from cyi.A becomes an empty string.
				control.Value = ((obj == null) ? string.Empty : obj.ToString());
			}
		}
	}
}
