/*
 * Pushes values read from a source object onto a control proxy. IYA reads latitude, longitude and
 * description through three IFA retrievers. When the view is an LK and both coordinates convert to
 * numbers, IYA passes them and the converted description to NI, and its Y does nothing. CYA
 * forwards one retrieved value to its setter, with the flag false from H and true from Y.
 */
using System;
using Pelvedor.Scripting;

namespace A
{
    internal sealed partial class IYA : PYA
    {
        public IYA(ControlProxy controlProxy, IFA latitude, IFA longitude, IFA description)
            : base(controlProxy, latitude)
        {
            this.gcn = longitude;
            this.gco = description;
        }

        public override void Y(object q)
        {
        }

        public override void H(object q)
        {
            var lm = V.View as LK;
            if (lm != null)
            {
                double? latitude = JAA.jwu(this.gcm.H(q));
                double? longitude = JAA.jwu(this.gcn.H(q));
                // If either coordinate converts to null, the view is left untouched.
                if (latitude.HasValue && longitude.HasValue)
                {
                    lm.NI(latitude.Value, longitude.Value, ZUA.H(JAA.jwo(this.gco.H(q)), string.Empty), string.Empty, true);
                }
            }
        }
    }

    internal sealed partial class CYA : PYA
    {
        public CYA(ControlProxy controlProxy, IFA retriever, Action<ControlProxy, object, bool> setter)
            : base(controlProxy, retriever)
        {
            UTA.H(setter);

            this.gcq = setter;
        }

        public override void H(object q)
        {
            this.gcq(V, this.gcm.H(q), false);
        }

        public override void Y(object q)
        {
            this.gcq(V, this.gcm.H(q), true);
        }
    }
}
