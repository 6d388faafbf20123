/*
 * Provides a single-value numeric slider for a form, with the min and max labels placed on either
 * side of a range bar. The bar's tick start, end and interval hold the limits and step, and the
 * _value field holds the current value. Moving the pin computes the value from the pin index and
 * pushes it to the bound parameter. Setting Value in code moves the pin with UpdateValue. Setup
 * builds the bar before styling it and places the three views in one horizontal row.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Com.Appyvet.Rangebar;
using MitaDex;
using AMath = System.Math;

namespace Pelvedor.Controls
{
	internal class DWSlider: DWLinearLayout, IInputControl, RangeBar.IOnRangeBarChangeListener
	{
		/// <summary>
		/// The range bar is extended to reach its private right thumb view through JNI. This lets
		/// the thumb's touch area be enlarged.
		/// </summary>
		internal class AMRangeBar: RangeBar
		{
			private int _pinRadius;
			private View _thumb;
			internal int PinRadius {
				get {
					return _pinRadius;
				}
				set {
					_pinRadius = value;
					SetPinRadius (value);
				}
			}
			/// <summary>
			/// StartX and EndX are the horizontal pixel limits of the pin centres, inset by the pin
			/// radius on each side.
			/// </summary>
			internal int StartX {
				get {
					return PinRadius;
				}
			}
			internal int EndX {
				get {
					return Width - PinRadius;
				}
			}
			internal View Thumb {
				get {
					if (_thumb == null && !this.IsDestroyed ()) {
						try {
							// The JNI class and field handles are static, so they are looked up
							// once and shared by all instances. The thumb itself is cached per bar
							// after it is first found.
							if (_class == IntPtr.Zero)
								_class = JNIEnv.FindClass ("com/appyvet/rangebar/RangeBar");
							if (_mRightThumbId == IntPtr.Zero)
								_mRightThumbId = JNIEnv.GetFieldID (_class, "mRightThumb", "Lcom/appyvet/rangebar/PinView;");
							var o = JNIEnv.GetObjectField (Handle, _mRightThumbId);
							_thumb = Java.Lang.Object.GetObject<View> (o, JniHandleOwnership.DoNotRegister);
						} catch (Exception ex) {
							_thumb = null;
							System.Log.Error ("Could not find AMRangeBar Thumb: {0}", ex);
						}
					}
					return _thumb;
				}
			}

			public AMRangeBar (Context p0): base (p0, null)
			{
				Init ();
			}
			public AMRangeBar (Context p0, IAttributeSet p1): base (p0, p1)
			{
				Init ();
			}
			public AMRangeBar (Context p0, IAttributeSet p1, int p2): base (p0, p1, p2)
			{
				Init ();
			}
			protected AMRangeBar (IntPtr javaReference, JniHandleOwnership transfer): base (javaReference, transfer)
			{
			}
			private void Init ()
			{
				// The thumb view is only reached after the bar has been posted and laid out, and
				// its touch area is then increased by 10.
				Post (() => this.OnLayout (() => {
					Thumb.IncreaseTouchArea (10);
				}, true));
			}
			private static IntPtr _class = IntPtr.Zero;
			private static IntPtr _mRightThumbId = IntPtr.Zero;
		}

		private float _value;
		private float _defaultValue;

		internal float DefaultValue {
			get {
				return _defaultValue;
			}
			set {
				// The default is clamped with the Exception clamp type against the current limits,
				// so MinValue and MaxValue should be set first. It also becomes the current value
				// immediately.
				_defaultValue = value.Clamp (MinValue, MaxValue, SystemExtensions.ClampType.Exception);
				Value = _defaultValue;
			}
		}
		internal float StepValue {
			get {
				return Bar.NotDestroyed (b => (float)b.TickInterval);
			}
			set {
				try {
					if (Width > 0) {
						// The step is raised so there are at most half as many ticks as pixels.
						// For example, a range of 0 to 100 on a 400-pixel-wide bar gives a minimum
						// step of 2×100/400 = 0.5, which is 200 ticks, or one tick every 2 pixels.
						value = AMath.Max (value, 2 * (MaxValue - MinValue) / Width);
					}
					Bar.NotDestroyed (b => b.SetTickInterval (value));
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		internal float MinValue {
			get {
				return Bar.NotDestroyed (b => (float)b.TickStart);
			}
			set {
				try {
					// The label shows the limit, and the bar's tick start holds it. The getter
					// reads the limit back from the bar, not from the label.
					MinLabel.NotDestroyed (l => l.Text = value.DBString ());
					Bar.NotDestroyed (b => b.TickStart = value);
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		internal float MaxValue {
			get {
				return Bar.NotDestroyed (b => (float)b.TickEnd);
			}
			set {
				try {
					MaxLabel.NotDestroyed (l => l.Text = value.DBString ());
					Bar.NotDestroyed (b => b.TickEnd = value);
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		internal AMRangeBar Bar { get; private set; }
		internal DWLabel MinLabel { get; private set; }
		internal DWLabel MaxLabel { get; private set; }
		internal bool DisplayValue {
			get {
				return Bar.NotDestroyed (b => b.PinRadius > 0);
			}
			set {
				try {
					// Below API level 14 the value pin is always hidden, whatever value was
					// requested.
					if ((int)Build.VERSION.SdkInt < 14) {
						value = false;
					}
					Bar.NotDestroyed (b => {
						int size = AndroidExtensions.Dip (15);
						// A 15dp pin radius shows the value above the thumb. When the pin is
						// hidden, 15dp side margins are used instead.
						b.PinRadius = value ? size : 0;
						b.SetMarginLeft (value ? 0 : size);
						b.SetMarginRight (value ? 0 : size);
					});
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		internal bool DisplayMinMax {
			get {
				return MinLabel.NotDestroyed (l => l.Visibility == ViewStates.Visible);
			}
			set {
				MinLabel.NotDestroyed (l => l.SetVisible (value));
				MaxLabel.NotDestroyed (l => l.SetVisible (value));
			}
		}
		internal Color ActiveColor {
			set {
				try {
					Bar.NotDestroyed (b => {
						b.SetSelectorColor (value);
						b.SetTickColor (value);
						b.SetConnectingLineColor (value);
						b.SetPinColor (value);
					});
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		protected override void OnLayout (bool changed, int l, int t, int r, int b)
		{
			base.OnLayout (changed, l, t, r, b);
		}
		internal Color ValueTextColor {
			set {
				try {
					Bar.NotDestroyed (b => {
						b.SetPinTextColor (value);
					});
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		internal Color TextColor {
			set {
				try {
					MinLabel.NotDestroyed (l => l.SetTextColor (value));
					MaxLabel.NotDestroyed (l => l.SetTextColor (value));
				} catch (Exception ex) {
					this.Debug (ex);
				}
			}
		}
		public DWSlider(Context context): base (context)
		{
			Setup ();
		}
		public DWSlider(Context context, IControlDataBinding binding, Style style): base (context, binding, style)
		{
			Setup ();
		}
		public DWSlider(IntPtr handle, JniHandleOwnership transfer): base (handle, transfer)
		{
		}
		private void Setup ()
		{
			SetOrientation (Orientation.Horizontal);
			this.SetClipChildren (false);
			Bar = new AMRangeBar (Context);
			Bar.SetOnRangeBarChangeListener (this);
			// The bar has zero width and a weight of 1, so it takes all the space left between the
			// two wrap-content labels.
			Bar.LayoutParameters = new LinearLayout.LayoutParams (0, ViewGroup.LayoutParams.WrapContent){ Gravity = GravityFlags.Center, Weight = 1f };
			// The bar runs with a single pin, which is why OnRangeChangeListener reads the value
			// from the right pin index.
			Bar.SetRangeBarEnabled (false);
			ActiveColor = Style.Colors ["SelectionColor"];
			TextColor = Style.Colors ["TextColor"];
			ValueTextColor = Style.HasColor ("SelectionTextColor") ? Style.Colors ["SelectionTextColor"] : Style.Colors ["ControlTextColor"];
			var layout = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent){ 
				Gravity = GravityFlags.Center
			};
			MinLabel = new DWLabel (Context, null, Style){ LayoutParameters = layout };
			MaxLabel = new DWLabel (Context, null, Style){ LayoutParameters = layout };
			this.AddViews (MinLabel, Bar, MaxLabel);
			// DisplayValue and DisplayMinMax are set after the labels and bar are added, because
			// both setters act on those views.
			DisplayValue = true;
			DisplayMinMax = true;
			UpdateValue ();
			Bind ();
		}
		private void UpdateValue ()
		{
			try {
				Bar.NotDestroyed (b => {
					b.SetRangePinsByValue (_value, _value);
				});
			} catch (Exception ex) {
				this.Debug (ex);
			}
		}
		#region ILayoutTemplateControl implementation
		public override object Value {
			get {
				return _value;
			}
			set {
				// Any input that DBDoubleNull cannot convert to a number is ignored, and the
				// previous value and pin position are kept.
				var val = value.DBDoubleNull ();
				if (val != null) {
					_value = (float)val;
					UpdateValue ();
				}
			}
		}
		public bool IsRequired { get; set; }
		public string DataType { get; set; }
		public DataModel.WSInputParameter ParameterBinding { get; set; }
		public void Bind ()
		{
			if (ParameterBinding != null) {
				Validate ();
				ParameterBinding.SetValue (GetValue (), exclusive: false);
			}
		}
		public bool Validate ()
		{
			return true;
		}
		public bool Validate (out string errorMessage)
		{
			errorMessage = String.Empty;
			return Validate ();
		}
		public void Reset ()
		{
			// Reset moves the pin back to the default without calling Bind.
			Value = DefaultValue;
		}
		public object GetValue ()
		{
			return Value;
		}
		public void OnRangeChangeListener (RangeBar bar, int leftPinIndex, int rightPinIndex, string leftPinValue, string rightPinValue)
		{
			// The value is rebuilt from the tick grid. With a tick start of 10, an interval of 5
			// and pin index 3, the value is 10 + 3×5 = 25. The pin is already in place, so only
			// Bind follows.
			_value = (float)(bar.TickStart + rightPinIndex * bar.TickInterval);
			Bind ();
		}
		public void OnStartTrackingTouch (SeekBar seekBar)
		{
		}
		public void OnStopTrackingTouch (SeekBar seekBar)
		{
		}
		#endregion
	}
}
