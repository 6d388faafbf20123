using System;
using Pelvedor;

namespace A {
    internal sealed partial class MapLocationBinding : TCZ
    {
        /// <summary>
        /// Latitude goes to the base class as the primary expression, so gcm holds latitude while
        /// longitude and title are kept here.
        /// </summary>
        public MapLocationBinding(Pelvedor.Scripting.ControlProxy control, PWZ latitude, PWZ longitude, PWZ title) : base(control, latitude)
        {
            this.gcn = longitude;
            this.gco = title;
        }
        /// <summary>
        /// Intentionally does nothing for this path; only H moves the map.
        /// </summary>
        public override void Z(object value)
        {
        }
        /// <summary>
        /// Places a map marker only when the bound view is a KY and both coordinates convert to
        /// numbers.
        /// </summary>
        public override void H(object value)
        {
            KY kY = base.C.View as KY;
            if (kY != null)
            {
                double? num = HCZ.jwu(this.gcm.H(value));
                double? num2 = HCZ.jwu(this.gcn.H(value));
                // A missing latitude or longitude skips the update rather than placing a marker at
                // a default position.
                if (num.HasValue)
                {
                    if (num2.HasValue)
                    {
                        // The title falls back to an empty string through KQZ.H; the final true is
                        // passed unchanged to DD.
                        kY.DD(num.Value, num2.Value, KQZ.H(HCZ.jwo(this.gco.H(value)), string.Empty), string.Empty, true);
                    }
                }
            }
        }
    }
    internal sealed partial class DelegateBinding : TCZ
    {
        /// <summary>
        /// GIZ.H is called before the action is stored, so validation runs first.
        /// </summary>
        public DelegateBinding(Pelvedor.Scripting.ControlProxy control, PWZ expression, Action<Pelvedor.Scripting.ControlProxy, object, bool> action) : base(control, expression)
        {
            GIZ.H(action);
            this.gcq = action;
        }
        public override void H(object value)
        {
            // The false flag separates this path from Z, which passes true with the same evaluated
            // value.
            this.gcq.Invoke(base.C, this.gcm.H(value), false);
        }
        public override void Z(object value)
        {
            // Same action as H, but the true flag tells the action which path called it.
            this.gcq.Invoke(base.C, this.gcm.H(value), true);
        }
    }
}
