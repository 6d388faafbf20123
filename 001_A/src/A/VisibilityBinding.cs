/*
 * Sets a control's Visible property from a value passed in directly, and A and B share this one
 * update.
 */
using Pelvedor.Scripting;

namespace A
{
    internal sealed class VisibilityBinding : UUB
    {
        public VisibilityBinding(ControlProxy control, WXB source) : base(control, source)
        {
        }

        public override void A(object value)
        {
            ApplyVisibility(value);
        }

        public override void B(object value)
        {
            ApplyVisibility(value);
        }

        public void ApplyVisibility(object value)
        {
            // This runs whatever the control's current visibility, so it can show a hidden
            // control.
            this.C.Visible = global::MitaDex.Global.DBBool(dgj.A(value));
        }
    }
}
