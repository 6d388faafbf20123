/*
 * Writes a bound value into a control as text, and skips the write while the control is hidden.
 */
using A;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class VPB : TPB
	{
		public VPB(ControlProxy control, USB binding) : base(control, binding)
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

		public void C(object value, bool changed)
		{
			ControlProxy control = base.C;
			if (control == null)
			{
				return;
			}
			object converted = cxv.A(value);
			// A null conversion result becomes an empty string, and anything else is written
			// through ToString.
			control.Value = (converted == null) ? string.Empty : converted.ToString();
		}
	}
}
