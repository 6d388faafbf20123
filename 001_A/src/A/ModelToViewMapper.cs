/*
 * Three sealed ZIU subclasses, each built from a control proxy and a DVU source, carry a model's
 * values onto the control through the G and T overrides. IIU feeds a VM view either one string or
 * a pair of doubles, depending on the view's RC mode. JIU writes the source value as text into the
 * control's Value, but only while the control is visible. VIU sets the control's visibility from
 * the source value.
 */
using System.Collections.Generic;
using System.Collections;

namespace A
{
    internal sealed class IIU : ZIU
    {
        /// <summary>
        /// Supplies the second number for OSU; it stays unset when the two-argument constructor is
        /// used.
        /// </summary>
        private DVU secondSource;

        public IIU(Pelvedor.Scripting.ControlProxy control, DVU source, DVU secondSource) : base(control, source)
        {
            this.secondSource = secondSource;
        }
        public IIU(Pelvedor.Scripting.ControlProxy control, DVU source) : base(control, source)
        {
        }

        /// <summary>
        /// T is empty, so only G pushes values to the view.
        /// </summary>
        public override void T(object model)
        {
        }

        public override void G(object model)
        {
            VM map = C.View as VM;
            // Views that are not a VM are ignored.
            if (map != null)
            {
                if (map.RC == VM.UM.U)
                {
                    string address = BDU.amw(R.OL(model));
                    if (!string.IsNullOrEmpty(address))
                    {
                        map.ISU(address);
                    }
                }
                else
                {
                    double? doubleValue = BDU.anc(R.OL(model));
                    double? doubleValue2 = BDU.anc(secondSource.OL(model));
                    // Both sources must yield a number; if either is missing, the view is left
                    // unchanged.
                    if (doubleValue.HasValue && doubleValue2.HasValue)
                    {
                        map.OSU(doubleValue.Value, doubleValue2.Value);
                    }
                }
            }
        }
    }

    internal sealed class JIU : ZIU
    {
        public JIU(Pelvedor.Scripting.ControlProxy control, DVU source) : base(control, source)
        {
        }

        public override void G(object model)
        {
            // A hidden control keeps its old Value; G and T differ only in the isUpdate flag,
            // which ApplyValue never reads.
            if (C.Visible)
            {
                ApplyValue(model, false);
            }
        }

        public override void T(object model)
        {
            if (C.Visible)
            {
                ApplyValue(model, true);
            }
        }

        public void ApplyValue(object model, bool isUpdate)
        {
            Pelvedor.Scripting.ControlProxy control = C;
            if (control == null)
            {
                return;
            }
            object value = R.OL(model);
            IList listValue = value as IList;
            // A list is reduced to its first element, so {5, 6} becomes "5" and an empty list
            // becomes "".
            if (listValue != null)
            {
                value = listValue.Count > 0 ? listValue[0] : string.Empty;
            }
            control.Value = value == null ? string.Empty : value.ToString();
        }
    }

    internal sealed class VIU : ZIU
    {
        public VIU(Pelvedor.Scripting.ControlProxy control, DVU source) : base(control, source)
        {
        }

        public override void G(object model)
        {
            ApplyVisibility(model);
        }

        public override void T(object model)
        {
            ApplyVisibility(model);
        }

        public void ApplyVisibility(object model)
        {
            // This runs on both G and T, so visibility always follows the converted source value.
            C.Visible = BDU.C(R.OL(model));
        }
    }
}
