/*
 * Both overrides write a value into the control's Value as text, and only while C is visible; they
 * differ only in the changed flag passed to the shared ApplyValue.
 */
using System;

using Pelvedor.Scripting;

namespace A
{
    internal sealed class ValueBinding : UUB
    {
        public ValueBinding(ControlProxy control, WXB source) : base(control, source)
        {
        }

        public override void A(object value)
        {
            if (this.C.Visible)
            {
                ApplyValue(value, false);
            }
        }

        public override void B(object value)
        {
            if (this.C.Visible)
            {
                ApplyValue(value, true);
            }
        }

        public void ApplyValue(object value, bool changed)
        {
            var control = this.C;
            // Direct callers of ApplyValue are not gated on visibility, so this null check is
            // their only guard.
            if (control == null) return;
            var resolved = dgj.A(value);
            // A null result from dgj.A becomes an empty string, so Value is never set to null.
            control.Value = resolved == null ? String.Empty : resolved.ToString();
        }
    }
}
