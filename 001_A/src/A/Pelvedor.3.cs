/*
 * Pushes values computed from a data context onto a control proxy through three bindings that
 * override D and I. LocationBinding acts only in D and only on a CZ view: in mode CZ.HZ.I it
 * passes one string to ER, otherwise two doubles to BR. ValueBinding writes the first value as
 * text and only for visible controls. VisibilityBinding sets Visible from its value on every call.
 */
using System.Collections;

namespace A
{
    internal sealed class LocationBinding : EMH
    {
        /// <summary>
        /// Only this constructor sets gcp, which the BR branch of D reads as its second argument.
        /// </summary>
        public LocationBinding(Pelvedor.Scripting.ControlProxy proxy, LCH firstValue, LCH secondValue)
          : base(proxy, firstValue)
        {
            gcp = secondValue;
        }
        public LocationBinding(Pelvedor.Scripting.ControlProxy proxy, LCH firstValue)
          : base(proxy, firstValue)
        {
        }
        /// <summary>
        /// Empty, so this binding updates the view only through D.
        /// </summary>
        public override void I(object dataContext)
        {
        }
        public override void D(object dataContext)
        {
            // If the proxy's view is not a CZ, D does nothing.
            CZ wv = this.H.View as CZ;
            if (wv != null)
            {
                if (wv.bbh == CZ.HZ.I)
                {
                    // A null or empty string skips the ER call.
                    string Url = IMH.jwo(this.gcm.D(dataContext));
                    if (!string.IsNullOrEmpty(Url))
                        wv.ER(Url);
                }
                else
                {
                    // gcm gives the first BR argument and gcp the second; BR runs only when both
                    // convert to values.
                    System.Nullable<double> y = IMH.jwu(this.gcm.D(dataContext));
                    System.Nullable<double> x = IMH.jwu(this.gcp.D(dataContext));
                    if (y.HasValue)
                        if (x.HasValue)
                            wv.BR(y.Value, x.Value);
                }
            }
        }
    }

    internal sealed class ValueBinding : EMH
    {
        public ValueBinding(Pelvedor.Scripting.ControlProxy proxy, LCH value)
          : base(proxy, value)
        {
        }
        public override void D(object dataContext)
        {
            if (this.H.Visible)
                this.UpdateValue(dataContext, false);
        }
        public override void I(object dataContext)
        {
            if (this.H.Visible)
                this.UpdateValue(dataContext, true);
        }
        public void UpdateValue(object dataContext, bool initial)
        {
            Pelvedor.Scripting.ControlProxy proxy = this.H;

            if (proxy == null)
                return;

            object v = this.gcm.D(dataContext);

            IList list = v as IList;

            // A list is reduced to its first element, so {5, 7} gives "5"; an empty list gives an
            // empty string.
            if (list != null)
                v = list.Count > 0 ? list[0] : string.Empty;

            // Null becomes an empty string and any other value its ToString text.
            proxy.Value = v == null ? string.Empty : v.ToString();
        }
    }

    internal sealed class VisibilityBinding : EMH
    {
        public VisibilityBinding(Pelvedor.Scripting.ControlProxy proxy, LCH value)
          : base(proxy, value)
        {
        }
        public override void D(object dataContext)
        {
            this.UpdateVisibility(dataContext);
        }
        public override void I(object dataContext)
        {
            this.UpdateVisibility(dataContext);
        }
        public void UpdateVisibility(object dataContext)
        {
            // Unlike ValueBinding there is no visibility check, so a hidden control can be made
            // visible again here.
            this.H.Visible = IMH.I(this.gcm.D(dataContext));
        }
    }
}
