namespace A
{
	using Pelvedor.Scripting;

	internal sealed class WQK : A.SQK
	{
		public WQK(ControlProxy proxy, DVK context) : base(proxy, context)
		{
			return;
		}

		/// <summary>
		/// T and G both pass their value to ApplyVisibility, so either call sets visibility the
		/// same way.
		/// </summary>
		public override void T(object value)
		{		
			this.ApplyVisibility(value);
			return;
		}

		public override void G(object value)
		{			
			this.ApplyVisibility(value);
			return;
		}

		public void ApplyVisibility(object value)
		{
			// The value goes through gbs.T, then DBBool, before it is assigned to Q's Visible
			// flag.
			base.Q.Visible = global::MitaDex.Global.DBBool(gbs.T(value));
			return;
		}
	}
}
