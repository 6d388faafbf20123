/*
 * Sets a bound control's Visible flag from an incoming value, with overrides A and B both routing
 * through ApplyVisibility so each applies the same conversion.
 */
using Pelvedor.Scripting;
using Pelvedor.Controls;


namespace A
{
	sealed class VisibleBinder : SAC
	{
		public VisibleBinder (ControlProxy proxy, VDC context) : base (proxy, context)
		{
		}

		#region implemented abstract members of SAC

		public override void A (object value)
		{
			this.ApplyVisibility (value);
		}

		public override void B (object value)
		{
			this.ApplyVisibility (value);
		}


		public void ApplyVisibility (object value)
		{
			this.C.Visible = HAC.B (fxe.A (value));
		}
		#endregion
	}
}
