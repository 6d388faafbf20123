/*
 * Implements a numeric up/down control: a minus button, a plus button and a centred text label,
 * all placed in a FrameLayout. Pressing either button steps the value by one, then a repeating
 * timer keeps moving it with growing speed until the button is released. The value is kept as a
 * float so that it can move by fractions between ticks, and it is read back rounded to an int. The
 * Changed event is raised when a tick changes the rounded value and again on every release.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;
using Android.OS;

namespace Pelvedor
{
    internal sealed class Spinner : FrameLayout, View.IOnTouchListener
    {
        public Spinner(Context context, Style style)
            : base(context)
        {
            Initialize(style);
        }

        public Spinner(Context context, IAttributeSet attrs, Style style)
            : base(context, attrs)
        {
            Initialize(style);
        }

        /// <summary>
        /// This constructor skips Initialize, so the buttons, the label and the style are not
        /// created on this path.
        /// </summary>
        public Spinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Both accessors read the current delegate, build the combined or reduced one, and retry
        /// the compare-and-swap until no other thread has changed the field in between.
        /// </summary>
        public event Action Changed
        {
            add
            {
                var handler = _Changed;
                Action check;
                do
                {
                    check = handler;
                    handler = Interlocked.CompareExchange(ref _Changed, (Action)Delegate.Combine(check, value), check);
                }
                while (handler != check);
            }
            remove
            {
                var handler = _Changed;
                Action check;
                do
                {
                    check = handler;
                    handler = Interlocked.CompareExchange(ref _Changed, (Action)Delegate.Remove(check, value), check);
                }
                while (handler != check);
            }
        }
        DWButton _MinusButton;
        DWButton _PlusButton;
        AvailableText _Label;
        /// <summary>
        /// Fractional position; ticks add small amounts here and Value rounds the result.
        /// </summary>
        float _Value;
        float _Accelusion;
        float _Velosity;
        /// <summary>
        /// Handle of the repeating timer while a button is held; null when idle, which also stops a
        /// second timer from starting.
        /// </summary>
        IDisposable _Dispose;
        Action _Changed;
        /// <summary>
        /// Last rounded value already reported, compared in CheckChanged to decide whether Changed
        /// should fire.
        /// </summary>
        int _OldValue;
        Style _Style;
        int? _MinValue; 
        int? _MaxValue;
        public Style Style
        {
            get { return _Style; }
            private set { _Style = value; }
        }
        public AvailableText AvailableText
        {
            get { return _Label; }
        }

        private string _Template = "";
        public string Template
        {
            get
            {
                return _Template;
            }
            set
            {
                _Template = value;
                UpdateText();
            }
        }
        public int Value
        {
            // Rounds half away from zero: 2.5 becomes 3, 2.4 becomes 2, and -2.5 becomes
            // (int)-3.0, which is -3.
            get
            {
                if (_Value < 0)
                    return (int)(_Value - 0.5f);
                else
                    return (int)(_Value + 0.5f);
            }
            set
            {
                _Value = value;
                // Syncing _OldValue means a value set from code does not fire Changed on the next
                // check.
                _OldValue = value;
                UpdateText();
            }
        }
        public int? MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }
        public int? MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }
        private void UpdateText()
        {
            _Label.Text = string.Format(_Template, Value);
        }

        private void Refresh()
        {
            // Velocity grows by 10% each tick and acceleration is damped by 10%, so the step size
            // keeps growing while the button is held. Starting from velocity 0.02 and acceleration
            // 0: the first tick gives velocity 0.022, acceleration 0.0198; the second gives 0.0242
            // and (0.0198 + 0.0242) * 0.9 = 0.0396.
            _Velosity *= 1.1f;
            _Accelusion += _Velosity;
            _Accelusion *= 0.9f;
            _Value += _Accelusion;
            // Clamping happens after the step, so a held button stops at the bound, but
            // acceleration keeps building.
            if (MinValue != null && _Value < MinValue.Value)
            {
                _Value = MinValue.Value;
            }
            else if (MaxValue != null && _Value > MaxValue.Value)
            {
                _Value = MaxValue.Value;
            }

            // CheckChanged is queued through MainThread, so the label update and any Changed
            // handlers run there and not on the caller's thread.
            MainThread.Execute(CheckChanged);
            _OldValue = Value;
        }

        private void MinusButtonDown(Object sender, EventArgs e)
        {
            // One handler serves both buttons; the sender picks the direction, +1 for plus and -1
            // for minus.
            float dir = (sender == _PlusButton) ? 1.0f : -1.0f;
            // The immediate step starts from the rounded value, so a press always moves to the
            // next whole number, for example 5.3 to 6.
            _Value = Value + dir;
            _Velosity = dir * 0.02f;
            Refresh();

            if (_Dispose == null)
                _Dispose = Timer.Repeat(100, Refresh);
        }
        private void MinusButtonUp(Object sender, EventArgs e)
        {
            _Accelusion = 0.0f;
            _Velosity = 0.0f;
            // Changed fires on every release, even when the value did not move.
            if (_Changed != null)
                _Changed();

            if (_Dispose != null)
            {
                _Dispose.Dispose();
                _Dispose = null;
            }
        }
        public bool OnTouch(View v, MotionEvent e)
        {
            // Up and Cancel are checked first, so an interrupted gesture still stops the timer.
            if(e.Action== MotionEventActions.Up||e.Action== MotionEventActions.Cancel)
            {
                MinusButtonUp(v, null);
            }
            if(e.Action== MotionEventActions.Down)
            {
                MinusButtonDown(v, null);
            }
            // Returning true consumes every event, so the buttons get no default touch handling.
            return true;
        }


        private void Initialize(Style style)
        {
            ArgumentGuard.NotNull(style);
            Style = style;
            // Default 20 dp margin, converted to pixels once and reused for the button margins.
            int dis = (int)DpUnit.DpToPixel(20.0f, ComplexUnitType.Dip);


            _MinusButton = new DWButton(Context, DWButtonType.SpinnerDecrease, Resources.GetDrawable(Resource.Drawable.btn_decrease), style)
            {
                Text=Pelvedor.Resources.Minus
            };
            _MinusButton.SetTypeface(style,TypefaceStyle.Bold);
            _MinusButton.SetTextSize(ComplexUnitType.Dip, 30);
            var layoutParams = new FrameLayout.LayoutParams((int)DpUnit.DpToPixel(49, ComplexUnitType.Dip), (int)DpUnit.DpToPixel(90, ComplexUnitType.Dip))
            {
                Gravity = GravityFlags.Left | GravityFlags.CenterVertical
            };
            layoutParams.SetMargins((int)DpUnit.DpToPixel(10, ComplexUnitType.Dip), dis, dis, dis);

            AddView(_MinusButton, layoutParams);
            _MinusButton.SetOnTouchListener(this);


            _PlusButton = new DWButton(Context, DWButtonType.SpinnerIncrease, Resources.GetDrawable(Resource.Drawable.btn_increase), style)
            {
                Text = Pelvedor.Resources.Plus
            };
            _PlusButton.SetTypeface(style, TypefaceStyle.Bold);
            _PlusButton.SetTextSize(ComplexUnitType.Dip, 30);
            layoutParams = new FrameLayout.LayoutParams((int)DpUnit.DpToPixel(49, ComplexUnitType.Dip), (int)DpUnit.DpToPixel(90, ComplexUnitType.Dip))
            {
                Gravity = GravityFlags.Right | GravityFlags.CenterVertical
        };

            AddView(_PlusButton, layoutParams);
            layoutParams.SetMargins(dis, dis, (int)DpUnit.DpToPixel(10, ComplexUnitType.Dip), dis);
            _PlusButton.SetOnTouchListener(this);


            _Label = new AvailableText(Context);
            _Label.SetTextColor(style.BodyColor);
            _Label.SetTypeface(style, TypefaceStyle.Bold);
            _Label.SetTextSize(ComplexUnitType.Dip, 24);
            _Label.Gravity = GravityFlags.Center;

            // -1 is MatchParent, so the label fills the frame; its side margins keep the text
            // clear of the two 49 dp buttons.
            layoutParams = new FrameLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center | GravityFlags.Center };
            layoutParams.SetMargins((int)DpUnit.DpToPixel(60, ComplexUnitType.Dip), 0, (int)DpUnit.DpToPixel(49, ComplexUnitType.Dip), 0);
  
            AddView(_Label, layoutParams);

        }
        private void CheckChanged()
        {
            // Changed fires only when the rounded value differs from the last one recorded; the
            // label is refreshed in either case.
            if (Value != _OldValue)
            {

                if (_Changed != null )
                {
                    _Changed();
                }
            }

            UpdateText();
        }


    }
}
