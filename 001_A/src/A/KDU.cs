/*
 * Boolean switch setting. The constructor encodes the label and initial value into the ADU code,
 * and binding the layout pushes the stored value into the switch and relays user changes back
 * through OnChanged.
 */
using System;
using Pelvedor.Controls;
using Pelvedor.Scripting;

namespace A
{
    internal sealed class KDU : ADU
    {
        private Action<bool> _onChanged;
        private bool _value;

        /// <summary>
        /// The inner NormalizeCode call is the two-argument overload carrying the bool; the outer
        /// one-argument call uses the other overload. The last parameter reaches ADU as its
        /// category.
        /// </summary>
        internal KDU(string code, bool value, string settingItemNullValueDescription = null)
            : base(ADU.NormalizeCode(string.Concat(ADU.LabelCode(code), ADU.NormalizeCode(BWU.J(572549), value))), settingItemNullValueDescription)
        {
            // This handler runs at bind time, after the constructor has set _value, so the control
            // receives the initial value.
            OnBindLayout = vg =>
            {
                var swControl = vg.FindControl<DWSwitch>(BWU.J(572549));
                if (swControl != null)
                {
                    swControl.Value = _value;
                    swControl.UpdateControl();
                }
                var swValueProxy = vg.FindProxy<SwitchProxy>(BWU.J(572549));

                EventHandler valueChanged = null;
                if (swValueProxy != null)
                {
                    swValueProxy.ValueChanged += valueChanged ?? (valueChanged = (sender, args) =>
                    {
                        if (swControl != null)
                        {
                            // The value is read back from the control and stored, then passed to
                            // OnChanged if one is set.
                            _value = global::MitaDex.Global.DBBool(swControl.GetValue());
                            var changed = OnChanged;
                            if (changed != null)
                            {
                                changed(_value);
                            }
                        }
                    });
                }
            };
            _value = value;
        }

        internal Action<bool> OnChanged
        {
            get { return _onChanged; }
            set { _onChanged = value; }
        }
        
        internal DWSwitch SettingSwitch
        {
            get { return Layout.FindControl<DWSwitch>(BWU.J(572549)); }
        }
    }
}
