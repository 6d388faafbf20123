/*
 * A menu item carrying a switch. Each time a layout is bound, the cached switchValue is pushed
 * into the DWSwitch; changes on the switch proxy read the control back into switchValue and report
 * it through OnChanged.
 */
using System;
using A;
using Pelvedor.Controls;
    using Pelvedor.Scripting;

namespace Pelvedor
{
    internal sealed class SwitchMenuItem : TIP
    {
        bool switchValue;

        internal SwitchMenuItem(string cmd, bool value, string action = null)
            : base(Q(string.Concat(MH(cmd), Q("switch", value))), action) {
            OnBindLayout = BindLayout;
            switchValue = value;
        }

        
        internal Action<bool> OnChanged { get; set; }

        internal DWSwitch SwitchControl
        {
            get { return Layout.DH<DWSwitch>("switch"); }
        }

        void BindLayout(AIU layout)
        {
            var th = layout.DH<DWSwitch>("switch");
            if (th != null)
            {
                th.Value = switchValue;
                th.UpdateControl();
            }

            var proxy = layout.CH<SwitchProxy>("switch");
            if (proxy != null)
            {
                proxy.ValueChanged += (sender, e) =>
                {
                    // With no DWSwitch in the layout, proxy changes are ignored and OnChanged is
                    // not called.
                    if (th != null)
                    {
                        switchValue = SPU.G(th.GetValue());
                        // Copying the delegate first keeps the null check and the call on the same
                        // handler.
                        var cb = OnChanged;
                        if (cb != null)
                            cb(switchValue);
                    }
                };
            }
        }
    }
}
