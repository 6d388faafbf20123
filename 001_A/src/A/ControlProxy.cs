/*
 * Binds a control to an expression by converting each incoming value through gcm and handing it,
 * with the control, to the stored action.
 */
using System;
using Pelvedor;

namespace A {
    internal sealed partial class DelegateBinding : TCZ
    {
        public DelegateBinding(Pelvedor.Scripting.ControlProxy control, PWZ expression, Action<Pelvedor.Scripting.ControlProxy, object, bool> action) : base(control, expression)
        {
            GIZ.H(action);
            this.gcq = action;
        }
        public override void H(object value)
        {
            this.gcq.Invoke(base.C, this.gcm.H(value), false);
        }
        public override void Z(object value)
        {
            // Differs from H only in passing true rather than false as the action's flag.
            this.gcq.Invoke(base.C, this.gcm.H(value), true);
        }
    }
}
