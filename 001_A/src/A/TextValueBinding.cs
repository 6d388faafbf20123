/*
 * Shows a value computed from a source object as the control's text, and skips the update while
 * the control is hidden.
 */
using System.Collections;
using Pelvedor.Scripting;

namespace A
{
    internal sealed class TextValueBinding : UXA
    {
        public TextValueBinding(ControlProxy control, LNA context)
            : base(control, context)
        {
        }

        public override void U(object source)
        {
            // U and H both skip hidden controls, so a control shown later keeps its old text until
            // the next call.
            if (base.G.Visible)
                ApplyValue(source, false);
        }

        public override void H(object source)
        {
            if (base.G.Visible)
                ApplyValue(source, true);
        }

        public void ApplyValue(object source, bool refresh)
        {
            ControlProxy control = base.G;
            if (control == null)
                return;

            object value = this.Q.NQ(source);
            System.Collections.IList list = value as System.Collections.IList;

            // A list shows only its first item; an empty list shows empty text.
            if (list != null)
                value = list.Count > 0 ? list[0] : string.Empty; // empty string

            // A null value also shows empty text.
            control.Value = value == null ? string.Empty : value.ToString();
        }
    }
}
