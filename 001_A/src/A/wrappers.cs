/*
 * Two KGU subclasses pass the control and the first SPU to the base and turn an incoming value
 * into a UI update. SGU reads latitude, longitude and title through three SPU accessors and calls
 * VZ on the control's FH view, while its G does nothing. JGU sends gcm's value to a stored setter
 * and flags U calls with false and G calls with true.
 */
using System;
namespace A
{
    internal sealed partial class SGU : KGU
    {
        public SGU(global::Pelvedor.Scripting.ControlProxy control, SPU latitude, SPU longitude, SPU title)
        : base(control, latitude)
        {
            gcn = longitude;
            gco = title;
        }
        public override void G(object value)
        {
        }
        public override void U(object value)
        {
            // The as-cast yields null when the view is not an FH, and then the method does
            // nothing.
            FH map = T.View as FH;
            if ((object)map != null)
            {
                double? lat = UGU.jwu(gcm.U(value));
                double? lng = UGU.jwu(gcn.U(value));
                // VZ runs only when both coordinates convert to a value, so a value missing either
                // one leaves the map untouched.
                if (lat.HasValue)
                {
                    if (lng.HasValue)
                    {
                        map.VZ(lat.Value, lng.Value, FWU.U(UGU.jwo(gco.U(value)), string.Empty), string.Empty, true);
                    }
                }
            }
        }
    }
    internal sealed partial class JGU : KGU
    {
        public JGU(global::Pelvedor.Scripting.ControlProxy control, SPU source, global::System.Action<global::Pelvedor.Scripting.ControlProxy, object, bool> setter)
        : base(control, source)
        {
            DIU.U(setter);
            gcq = setter;
        }
        public override void U(object value)
        {
            // The false argument, against true in G, is the only difference between the two
            // overrides.
            gcq(T, gcm.U(value), false);
        }
        public override void G(object value)
        {
            gcq(T, gcm.U(value), true);
        }
    }
}
