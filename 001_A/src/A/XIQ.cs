/*
 * Implements a numeric spinner: a FrameLayout with decrease and increase buttons on either side of
 * a centred label that shows Value through Format. Pressing a button starts a spin, calling Step
 * once at once and then repeatedly through a timer. Each step adds an accelerating, damped
 * velocity to a float value, clamps it to the optional bounds, and posts NotifyIfChanged, which
 * raises T when the rounded value changes. Releasing the button stops the timer, zeroes the motion
 * and raises T.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	internal sealed class XIQ : FrameLayout, View.IOnTouchListener
	{
		private DWButton decreaseButton, increaseButton;
		private SU label;
		/// <summary>
		/// Float so that small per-step increments accumulate; Value rounds it.
		/// </summary>
		private float currentValue;
		private float velocity;
		private float acceleration;
		/// <summary>
		/// Rounded value last recorded, compared by NotifyIfChanged to detect a change.
		/// </summary>
		private int lastValue;
		private LSC repeatTimer;

		private string format = MGB.Q(183879);

		private Style appliedStyle;

		private int? minValue;
		private int? maxValue;

		public XIQ (Context context, Style style) : base (context)
		{
			Initialize (style);
		}

		public XIQ (Context context, IAttributeSet attrs, Style style) : base (context, attrs)
		{
			Initialize (style);
		}

		public XIQ (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public event Action T;

		public Style Style {
			get{ return appliedStyle; }
			private set{ appliedStyle = value; }
		}

		public SU Label {
			get{ return label; }
		}

		public string Format {
			get{ return format; }
			set {
				format = value;
				UpdateLabel ();
			}
		}

		public int Value {
			get {
				// Rounds half away from zero: 2.5 becomes 3, -2.5 becomes -3, -2.4 becomes -2.
				return (currentValue < 0) ? ((int)(currentValue - 0.5f)) : ((int)(currentValue + 0.5f));
			}

			set {
				// lastValue is synced too, so setting Value directly does not count as a change.
				currentValue = value;
				lastValue = value;
				UpdateLabel ();
			}
		}

		public int? MinValue {
			get{ return minValue; }
			set{ minValue = value; }
		}

		public int? MaxValue {
			get{ return maxValue; }
			set{ maxValue = value; }
		}

		private void UpdateLabel ()
		{
			label.TVC = string.Format (format, Value);
		}

		/// <summary>
		/// Starting from velocity 0 and acceleration 0.02, the first step makes acceleration 0.022
		/// and velocity 0.0198; the second makes 0.0242 and 0.0396, so held presses speed up by 10%
		/// per step.
		/// </summary>
		private void Step ()
		{
			acceleration *= 1.1f;
			velocity += acceleration;
			velocity *= 0.9f;
			currentValue += velocity;

			// At most one bound is applied per step, with the minimum checked first.
			if (
				MinValue != null
				&& currentValue < MinValue)
			{
				currentValue = MinValue.Value;
			} 
			else if (
				MaxValue != null
				&& currentValue > MaxValue)
			{
				currentValue = MaxValue.Value;
			}

			OG.XQ (NotifyIfChanged);

			lastValue = Value;
		}

		private void StartSpin (object sender, System.EventArgs args)
		{
			// Any sender other than increaseButton counts as decrease.
			var direction = (sender == increaseButton) ? 1 : -1;

			// Snaps to the rounded value plus one step, so a tap from 5 on increase moves straight
			// to 6.
			currentValue = Value + direction;

			acceleration = direction * 0.02f;
			Step ();

			// Only one timer is created while spinning; it calls Step until StopSpin disposes it.
			if (repeatTimer == null) {
				repeatTimer = GSC.H (100, Step);
			}
		}

		private void StopSpin (object sender, System.EventArgs args)
		{
			// Motion is zeroed so the next press starts fresh; T fires on release whether or not
			// the value changed.
			velocity = 0;
			acceleration = 0;

			if (T != null) {
				T ();
			}

			if (repeatTimer != null) {
				repeatTimer.Dispose ();
				repeatTimer = null;
			}
		}

		public bool OnTouch (View v, MotionEvent e)
		{
			if (
				e.Action == MotionEventActions.Up
				|| e.Action == MotionEventActions.Cancel)
			{
				StopSpin (v, null);
			}

			if (e.Action == MotionEventActions.Down) {
				StartSpin (v, null);
			}

			// Always consumes the touch, so the buttons receive no other handling.
			return true;
		}

		private void Initialize (Style style)
		{
			IAC.Z (style);

			Style = style;

			var margin = (int)IPQ.W (20f, ComplexUnitType.Dip);

			decreaseButton = new DWButton (Context, DWButtonType.SpinnerDecrease,
				Resources.GetDrawable (Pelvedor.Resource.Drawable.spin_bt_minus),
				style);
			decreaseButton.Text = MGB.Q (183867);
			decreaseButton.I (Style, TypefaceStyle.Bold);
			decreaseButton.SetTextSize (ComplexUnitType.Dip, 30);
			LayoutParams decreaseParams = new LayoutParams ((int)IPQ.W (49f, ComplexUnitType.Dip), (int)IPQ.W (90f, ComplexUnitType.Dip));
			decreaseParams.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
			decreaseParams.SetMargins ((int)IPQ.W (10f, ComplexUnitType.Dip), margin, margin, margin);
			AddView (decreaseButton, decreaseParams);
			decreaseButton.SetOnTouchListener (this);

			increaseButton = new DWButton (Context, DWButtonType.SpinnerIncrease,
				Resources.GetDrawable (Pelvedor.Resource.Drawable.spin_bt_plus),
				style);
			increaseButton.Text = MGB.Q (183872);
			increaseButton.I (Style, TypefaceStyle.Bold);
			increaseButton.SetTextSize (ComplexUnitType.Dip, 30);
			LayoutParams increaseParams = new LayoutParams ((int)IPQ.W (49f, ComplexUnitType.Dip), (int)IPQ.W (90f, ComplexUnitType.Dip));
			increaseParams.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
			AddView (increaseButton, increaseParams);
			increaseParams.SetMargins (margin, margin, (int)IPQ.W (10f, ComplexUnitType.Dip), margin);
			increaseButton.SetOnTouchListener (this);

			label = new SU (Context);
			label.SetTextColor (style.BodyColor);
			label.I (Style, TypefaceStyle.Bold);
			label.SetTextSize (ComplexUnitType.Dip, 24);
			label.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Center;
			LayoutParams labelParams = new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
			labelParams.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Center;
			// Left and right margins keep the label clear of the 49dp-wide buttons.
			labelParams.SetMargins ((int)IPQ.W (60f, ComplexUnitType.Dip), 0, (int)IPQ.W (49f, ComplexUnitType.Dip), 0);
			AddView (label, labelParams);
		}

		/// <summary>
		/// Raises T only when the rounded Value differs from lastValue, but always refreshes the
		/// label.
		/// </summary>
		private void NotifyIfChanged ()
		{
			if (Value != lastValue) {
				if (T != null) {
					T ();
				}
			}

			UpdateLabel ();
		}
	}
}
