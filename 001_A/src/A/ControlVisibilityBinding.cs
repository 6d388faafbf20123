/*
 * Sets a proxied control's Visible flag from an evaluated value on both the A and B paths.
 */
namespace A
{
    using Pelvedor.Scripting;

    internal sealed class ControlVisibilityBinding : TUB
    {
        public ControlVisibilityBinding(ControlProxy control, Pelvedor.Expressions.IExpression context) : base(control, context)
        {
        }

        public override void A(object value)
        {
            this.ApplyVisibility(value);
        }

        public override void B(object value)
        {
            this.ApplyVisibility(value);
        }

        public void ApplyVisibility(object value)
        {
            // There is no visibility check here, so a hidden control can be shown again.
            base.C.Visible = global::MitaDex.Global.DBBool(dge.Evaluate(value));
        }
    }
}
