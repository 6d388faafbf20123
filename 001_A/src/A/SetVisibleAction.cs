/*
 * Shows or hides the proxied control from an evaluated value; A and B do the same thing.
 */
using Pelvedor.Scripting;

namespace A {
	sealed class SetVisibleAction : OQB {

		public SetVisibleAction(ControlProxy control, Pelvedor.Expressions.IExpression context) : base(control, context) {
		}

		public override void A(object value) {
			Apply(value);
		}

		public override void B(object value) {
			Apply(value);
		}

		public void Apply(object value) {
			// This has no visibility check, so it runs even while the control is hidden and can
			// show it again.
			base.C.Visible = global::MitaDex.Global.DBBool(day.Evaluate(value));
		}

	}
}
