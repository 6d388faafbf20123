/*
 * Keeps a boolean for a switch named "control" in a layout. The constructor stores the starting
 * value and registers BindLayout. When a layout is bound, BindLayout copies that value into the
 * switch. It then listens for changes, storing each new value and passing it to OnChanged.
 */
namespace A
{
    using Pelvedor.Controls;
    using Pelvedor.Scripting;
    using System;

    internal sealed class SQN : PQN
    {
        private bool initialValue;
        private Action<bool> onChanged;

        internal SQN(string Name, bool Value, string LayoutName = null) :
            base(PQN.V(string.Concat(PQN.QL(Name), PQN.V("control", Value))), LayoutName)
        {
            // The stored value reaches the switch only when the base invokes this delegate with a
            // layout.
            this.OnBindLayout = new Action<Pelvedor.LayoutTemplate>(this.BindLayout);
            this.initialValue = Value;
        }

        internal Action<bool> OnChanged
        {
            get
            {
                return this.onChanged;
            }
            set
            {
                this.onChanged = value;
            }
        }

        internal DWSwitch ay_
        {
            get
            {
                // Looks the switch up on every access against the current Layout, not the one
                // given to BindLayout.
                return base.Layout.FindControl<DWSwitch>("control");
            }
        }

        private void BindLayout(Pelvedor.LayoutTemplate layout)
        {
            DWSwitch control = layout.FindControl<DWSwitch>("control");
            if (control != null)
            {
                control.Value = this.initialValue;
                control.UpdateControl();
            }
            // The proxy under the same name supplies the change event; without it the stored value
            // never updates after binding.
            SwitchProxy xlayout = layout.FindProxy<SwitchProxy>("control");
            if (xlayout != null)
            {
                xlayout.ValueChanged += (sender, e) => {
                    if (control != null)
                    {
                        // OnChanged is read when the switch changes, so a handler assigned after
                        // binding still gets the value; with no handler, the change is only kept.
                        this.initialValue = global::MitaDex.Global.DBBool(control.GetValue());
                        this.OnChanged?.Invoke(this.initialValue);
                    }
                };
            }
        }
    }
}
