/*
 * Sets a control's Visible property from a value computed from the source object, and U and H
 * share this one update.
 */
using Pelvedor.Scripting;

namespace A
{
    internal sealed class VisibilityBinding : UXA
    {
        public VisibilityBinding(ControlProxy control, LNA context)
            : base(control, context)
        {
        }

        public override void U(object source)
        {
            ApplyVisibility(source);
        }

        public override void H(object source)
        {
            ApplyVisibility(source);
        }

        public void ApplyVisibility(object source)
        {
            // There is no visibility check here, so an update can show a hidden control again.
            base.G.Visible = AXA.G(this.Q.NQ(source));
        }
    }
}
