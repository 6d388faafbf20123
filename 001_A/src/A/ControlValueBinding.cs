/*
 * Writes an evaluated value into a proxied control's Value as text. Both entry points, A and B,
 * skip the write while the control is hidden.
 */
namespace A
{
    using Pelvedor.Scripting;

    internal sealed class ControlValueBinding : TUB
    {
        public ControlValueBinding(ControlProxy control, Pelvedor.Expressions.IExpression context) : base(control, context)
        {
        }

        /// <summary>
        /// Hidden controls keep their previous text. A and B differ only in the flag they pass to
        /// ApplyValue.
        /// </summary>
        public override void A(object value)
        {
            if (base.C.Visible)
            {
                this.ApplyValue(value, false);
            }
        }

        public override void B(object value)
        {
            if (base.C.Visible)
            {
                this.ApplyValue(value, true);
            }
        }

        public void ApplyValue(object value, bool isUpdate)
        {
            ControlProxy control = base.C;
            if (control != null)
            {
                object result = dge.Evaluate(value);
                // A null evaluation result becomes an empty string, so Value never receives null;
                // any other result is written through ToString.
                control.Value = (result == null) ? string.Empty : result.ToString();
            }
        }
    }
}
