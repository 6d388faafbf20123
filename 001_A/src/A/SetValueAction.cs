/*
 * Writes an evaluated value into a proxied control's Value as text, but only while that control is
 * visible.
 */
using Pelvedor.Scripting;

namespace A {
	sealed class SetValueAction : OQB {

		public SetValueAction(ControlProxy control, Pelvedor.Expressions.IExpression context) : base(control, context) {
		}

		public override void A(object value) {
			if (base.C.Visible) {
				Apply(value, false);
			}
		}

		public override void B(object value) {
			if (base.C.Visible) {
				Apply(value, true);
			}
		}

		public void Apply(object value, bool isSecondary) {
			ControlProxy control = base.C;
			if (control == null) {
				return;
			}
			object resolved = day.Evaluate(value);
			// A null result from day.Evaluate clears the control to an empty string; any other
			// result is stored as its ToString form.
			control.Value = ((resolved != null) ? resolved.ToString() : string.Empty);
		}

	}
}
