/*
 * A numeric spinner widget: a centered label between a decrease button and an increase button,
 * where holding a button changes the value faster the longer it is held. Touches on either button
 * reach OnTouch, which starts or stops a 100 ms repeating timer. Each tick in TimerGo moves a
 * fractional rawValue by a growing velocity, clamps it to the optional bounds, and hands the label
 * refresh and change notification to UIManager. The constructors that take a Style build the child
 * views; the JNI handle constructor builds none.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Webkit;

namespace Pelvedor.Widgets
{
    partial class DWSpinner : FrameLayout, View.IOnTouchListener
    {
        #region Fields

        public event Action OnValueChanged;

        /// <summary>
        /// Fractional running value that the timer accumulates into; Value rounds it to the nearest
        /// integer.
        /// </summary>
        private float         rawValue;
        private float         velocity;
        private float         acceleration;
        /// <summary>
        /// Integer value last seen by the timer, so a tick reports a change only when the rounded
        /// value actually moves.
        /// </summary>
        private int           lastValue;
        private string        amountFormat = "{0}";
        private DWButton      decrease;
        private DWButton      increase;
        private DWLabel       label;
        private PulseTimer    timer;

        #endregion

        #region Constructor

        public DWSpinner( Context ctx, Style style ) : base(ctx)
        {
            Initialize(style);
        }

        public DWSpinner( Context ctx, IAttributeSet attrs, Style style ) : base(ctx, attrs)
        {
            Initialize(style);
        }

        public DWSpinner( IntPtr javaReference, JniHandleOwnership transfer ) : base(javaReference, transfer)
        {
        }

        #endregion

        #region Properties

        public Style Style { get; private set; }
        public DWLabel Label { get { return label; } }

        public string AmountFormat
        {
            get
            {
                return amountFormat;
            }

            set
            {
                amountFormat = value;
                UpdateValue();
            }
        }

        public int Value
        {
            get
            {
                // Rounds half away from zero, e.g. 2.5 becomes 3.0 and then 3, -2.5 becomes -3.0
                // and then -3, and 1.4 becomes 1.9 and then 1.
                return (int)((rawValue < 0) ? rawValue - 0.5f : rawValue + 0.5f);
            }

            set
            {
                // Resetting lastValue as well keeps the next timer tick from reporting the
                // assigned value as a change.
                rawValue   = value;
                lastValue = value;
                UpdateValue();
            }
        }

        public int? MinValue { get; set; }
        public int? MaxValue { get; set; }

        #endregion

        #region Private Methods

        private void UpdateValue()
        {
            label.Text = string.Format(amountFormat, Value);
        }

        private void TimerGo()
        {
            // Acceleration compounds by 10% per tick and velocity is damped by 0.9. On the
            // increase button the first tick gives acceleration 0.022, velocity 0.0198 and
            // rawValue 6.0198 from 6, so a hold starts slowly and speeds up.
            acceleration *= 1.1f;
            velocity     += acceleration;
            velocity     *= 0.9f;
            rawValue     += velocity;

            // A value below MinValue or above MaxValue is pinned to that bound.
            if ((MinValue != null) && (rawValue < (int)MinValue))
            {
                rawValue = (int)MinValue;
            }
            else if ((MaxValue != null) && (rawValue > (int)MaxValue))
            {
                rawValue = (int)MaxValue;
            }

            // The label update and event are queued through UIManager rather than run directly on
            // the timer callback.
            UIManager.Execute( () =>
            {
                if (Value != lastValue)
                {
                    OnValueChanged?.Invoke();
                }

                UpdateValue();
            });

            lastValue = Value;
         }

        private void TouchDown( object sender, EventArgs e )
        {
            // Any sender other than the increase button counts as a decrease.
            float factor = (sender == increase) ? 1 : -1;

            // Steps one whole unit at once from the rounded value, e.g. a Value of 5 becomes 6, so
            // a short tap still changes the number before the timer starts ramping.
            rawValue     = Value + factor;
            acceleration = factor * 0.02f;

            TimerGo();

            // This check stops a repeated Down from creating a second timer.
            if (timer == null)
            {
                timer = PulseTimerManager.CreateRepeatingTimer(100, TimerGo);
            }
        }

        private void TouchUp( object sender, EventArgs e )
        {
            // Clearing both terms means the next press starts again from a slow, one-step change.
            velocity     = 0;
            acceleration = 0;
            // Fires on every release, even if the value did not change.
            OnValueChanged?.Invoke();

            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        public bool OnTouch( View v, MotionEvent e )
        {
            if ((e.Action == MotionEventActions.Up) || (e.Action == MotionEventActions.Cancel))
            {
                TouchUp(v, null);
            }

            if (e.Action == MotionEventActions.Down)
            {
                TouchDown(v, null);
            }

            // Returning true for Down makes Android keep delivering the rest of the gesture,
            // including Up or Cancel, to this listener.
            return true;
        }

        private void Initialize( Style style )
        {
            Arg.NotNull(style);
            Style = style;

            int smallMargin = (int)Util.ConvertValueToDimension(20, ComplexUnitType.Dip);

            // Decrease
            decrease      = new DWButton(Context, DWButtonType.SpinnerDecrease, Resources.GetDrawable(Resource.Drawable.spinner_decrease_backdrop), style);
            decrease.Text = " -";

            AndroidExtensions.SetFont(decrease, style, TypefaceStyle.Bold);
            decrease.SetTextSize(ComplexUnitType.Dip, 30);

            // Each button is 49 by 90 dp, pinned to the vertical center of its side.
            LayoutParams dslp = new FrameLayout.LayoutParams((int)Util.ConvertValueToDimension(49, ComplexUnitType.Dip), (int)Util.ConvertValueToDimension(90, ComplexUnitType.Dip));

            dslp.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            dslp.SetMargins((int)Util.ConvertValueToDimension(10, ComplexUnitType.Dip), smallMargin, smallMargin, smallMargin);

            AddView(decrease, dslp);
            decrease.SetOnTouchListener(this);

            // Increase
            increase      = new DWButton(Context, DWButtonType.SpinnerIncrease, Resources.GetDrawable(Resource.Drawable.spinner_increase_backdrop), style);
            increase.Text = "+  ";

            AndroidExtensions.SetFont(increase, style, TypefaceStyle.Bold);
            increase.SetTextSize(ComplexUnitType.Dip, 30);

            dslp = new FrameLayout.LayoutParams((int)Util.ConvertValueToDimension(49, ComplexUnitType.Dip), (int)Util.ConvertValueToDimension(90, ComplexUnitType.Dip));

            dslp.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
            AddView(increase, dslp);

            dslp.SetMargins(smallMargin, smallMargin, (int)Util.ConvertValueToDimension(10, ComplexUnitType.Dip), smallMargin);
            increase.SetOnTouchListener(this);

            // Label
            label = new DWLabel(Context);

            label.SetTextColor(style.BodyColor);
            AndroidExtensions.SetFont(label, style, TypefaceStyle.Bold);
            label.SetTextSize(ComplexUnitType.Dip, 24);
            label.Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical;

            LayoutParams lslp = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };

            // The 60 dp left margin covers the decrease button's 10 dp margin plus its 49 dp
            // width, so the text stays clear of the buttons.
            lslp.SetMargins((int)Util.ConvertValueToDimension(60, ComplexUnitType.Dip), 0, (int)Util.ConvertValueToDimension(49, ComplexUnitType.Dip), 0);
            AddView(label, lslp);
        }

        #endregion
    }
}
