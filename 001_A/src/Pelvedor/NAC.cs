/*
 * Shows or hides a control according to VZB.jqo of the expression's result, and does so the same
 * way for A and B.
 */
using Pelvedor.Scripting;

namespace Pelvedor
{
	sealed class NAC: IAC
	{
		#region Constructors
		public NAC (ControlProxy controlProxy, LDC expression)
			: base (controlProxy, expression)
		{
		}
		#endregion

		#region Public methods
		public override void A (object source)
		{
			Update (source);
		}

		public override void B (object source)
		{
			Update (source);
		}
		public void Update (object source)
		{
			C.Visible = VZB.jqo (expression.A (source));
		}
		#endregion
	}
}
