/*
 * Builds a horizontal single-value slider control: a RangeBar subclass with an SD label on each
 * side that shows the minimum and maximum. Range properties (Minimum, Maximum, Step) and styling
 * are written straight onto the bar, and the chosen number lives in currentValue. Writing Value
 * stores the number and moves the pins onto it through UpdateBar and ApplyValue. Dragging works
 * the other way: OnRangeChangeListener rebuilds currentValue from the right pin's tick index and
 * calls Bind to push it into ParameterBinding.
 */
namespace A {
    using Android.Content;
	using Android.Graphics;
	using Android.OS;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.DataModel;
	using Com.Appyvet.Rangebar;
	using System;

    internal sealed class RangeSlider : BD, UEL, RangeBar.IOnRangeBarChangeListener {

        /// <summary>
        /// RangeBar subclass that keeps its own copy of the pin radius and reads the bar's
        /// left-thumb view from a Java field through JNI. Every constructor except the JNI-handle
        /// one schedules a deferred step.
        /// </summary>
        internal sealed class SliderBar : RangeBar {
            private int pinRadius;
            /// <summary>
            /// The class and field IDs are static, so the first successful lookup is shared by
            /// every SliderBar instance after it.
            /// </summary>
            private static IntPtr rangeBarClass = IntPtr.Zero;
            private static IntPtr leftThumbField = IntPtr.Zero;
            private Android.Views.View leftThumb;

            internal int PinRadius {
                get {
                    return this.pinRadius;
                }
                set {
                    pinRadius = value;
                    // The radius is kept locally as well as passed to the library, so this getter
                    // and ShowPins read the local copy rather than asking the bar.
                    SetPinRadius(value);
                }
            }

            internal int StartOffset {
                get {
                    return this.PinRadius;
                }
            }

            /// <summary>
            /// Right edge of the usable track inside the pins. For example, a Width of 300 with
            /// PinRadius 45 gives 255, while StartOffset gives 45.
            /// </summary>
            internal int EndOffset {
                get {
                    return this.Width - this.PinRadius;
                }
            }

            internal Android.Views.View LeftThumb
            {
                get {
                    // The lookup runs lazily and is retried on each access while leftThumb is
                    // still null, including after a failed attempt.
                    if (this.leftThumb == null) {
                        if (!AndroidExtensions.aje(this)) {
                            try {
                                if (rangeBarClass == IntPtr.Zero)
                                    rangeBarClass = Android.Runtime.JNIEnv.FindClass(OJK.N(580040));
                                if (leftThumbField == IntPtr.Zero)
                                    leftThumbField = Android.Runtime.JNIEnv.GetFieldID(rangeBarClass, OJK.N(580099), OJK.N(580122));
                                // Reads the Java object stored in that field of this bar's own
                                // handle and wraps it as a managed View.
                                IntPtr leftThumbHandle = Android.Runtime.JNIEnv.GetObjectField(Handle, leftThumbField);
                                leftThumb = GetObject<Android.Views.View>(leftThumbHandle, Android.Runtime.JniHandleOwnership.DoNotRegister);
                            } catch (Exception exception) {
                                leftThumb = null;
                                YK.G(OJK.N(580183), new object[] { exception });
                            }
                        }
                    }
                    return leftThumb;
                }
            }

            public SliderBar(Context context) : base(context, null) {
                Initialize();
            }

            public SliderBar(Context context, IAttributeSet iAttributeSet) : base(context, iAttributeSet) {
                Initialize();
            }

            public SliderBar(Context context, IAttributeSet iAttributeSet, int i)
                : base(context, iAttributeSet, i) {
                Initialize();
            }

            /// <summary>
            /// Used when the runtime wraps an existing Java instance. It skips Initialize, so no
            /// deferred step is scheduled.
            /// </summary>
            protected SliderBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership jniHandleOwnership) : base(javaReference, jniHandleOwnership) {
            }

            private void Initialize() {
                // Defers work to the view's message queue so it runs after construction finishes.
                // OnPosted then hands OnLaidOut to AndroidExtensions.T.
                Post(OnPosted);
            }

            private void OnPosted() {
                AndroidExtensions.T(this, new Action(OnLaidOut), true);
            }

            private void OnLaidOut() {
                // Reading LeftThumb here triggers the JNI lookup, and the result is passed with 10
                // to AndroidExtensions.aiy.
                Android.Views.View view = AndroidExtensions.aiy(this.LeftThumb, 10);
            }
        }

        /// <summary>
        /// The value that Reset restores.
        /// </summary>
        private float defaultValue;
        private SliderBar bar;
        private SD minLabel;
        private SD maxLabel;
        /// <summary>
        /// The selected number. Both the Value setter and drag callbacks change it, and ApplyValue
        /// pushes it to the pins.
        /// </summary>
        private float currentValue;

        public RangeSlider(Context context) : base(context) {
            Initialize();
        }

        public RangeSlider(Context context, IControlDataBinding dataBinding, Style style) : base(context, dataBinding, style) {
            Initialize();
        }

        public RangeSlider(IntPtr javaReference, Android.Runtime.JniHandleOwnership jniHandleOwnership) : base(javaReference, jniHandleOwnership) {
        }

        internal float DefaultValue {
            get {
                return defaultValue;
            }
            set {
                // Minimum and Maximum are read from the bar at this moment and passed to WG.Q, so
                // set the range before the default. The result also becomes the current Value,
                // which moves the pins.
                defaultValue = WG.Q<float>(value, Minimum, Maximum, WG.QG.Q);
                Value = defaultValue;
            }
        }

        internal float Step {
            get {
                return AndroidExtensions.NotDestroyed<SliderBar, float>(Bar, (SliderBar e) => (float)e.TickInterval);
            }
            set {
                try {
                    // Keeps a tick at least two pixels wide. With Minimum 0, Maximum 100 and Width
                    // 400 the floor is 2*100/400 = 0.5, so a requested 0.1 becomes 0.5. Before
                    // layout Width is 0, and the value passes unchanged.
                    if (this.Width > 0)
                        value = Math.Max(value, 2f * (Maximum - Minimum) / this.Width);
                    AndroidExtensions.NotDestroyed<SliderBar>(Bar, (SliderBar e) => e.SetTickInterval(value));
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        internal float Minimum {
            get {
                return AndroidExtensions.NotDestroyed<SliderBar, float>(this.Bar, (SliderBar e) => (float)e.TickStart);
            }
            set {
                try {
                    // Updates the label text, formatted by BN.aeo, together with the bar's
                    // TickStart. A failure in either is caught and logged through Debug rather
                    // than thrown.
                    string valueLabel = AndroidExtensions.NotDestroyed<SD, string>(this.MinLabel, (SD label) => label.Text = BN.aeo(value));
                    float tickStart = AndroidExtensions.NotDestroyed<SliderBar, float>(this.Bar, (SliderBar e) => e.TickStart = value);
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        internal float Maximum {
            get {
                return AndroidExtensions.NotDestroyed<SliderBar, float>(this.Bar, (SliderBar e) => (float)e.TickEnd);
            }
            set {
                try {
                    // Mirrors Minimum for the upper end, updating MaxLabel text and TickEnd.
                    string valueLabel = AndroidExtensions.NotDestroyed<SD, string>(this.MaxLabel, (SD label) => label.Text = BN.aeo(value));
                    float tickEnd = AndroidExtensions.NotDestroyed<SliderBar, float>(this.Bar, (SliderBar e) => e.TickEnd = value);
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        internal SliderBar Bar {
            get {
                return this.bar;
            }
            private set {
                bar = value;
            }
        }

        internal SD MinLabel {
            get {
                return this.minLabel;
            }
            private set {
                minLabel = value;
            }
        }

        internal SD MaxLabel {
            get {
                return this.maxLabel;
            }
            private set {
                maxLabel = value;
            }
        }

        internal bool ShowPins {
            get {
                return AndroidExtensions.NotDestroyed<SliderBar, bool>(Bar, (SliderBar e) => e.PinRadius > 0);
            }
            set {
                try {
                    // Below API level 14, pins are forced off whatever the caller asks.
                    if ((int)Build.VERSION.SdkInt < 14) value = false;
                    AndroidExtensions.NotDestroyed<SliderBar>(Bar, (SliderBar e) => {
                        // 15 dp converted to pixels. With pins shown it becomes the radius and the
                        // two AndroidExtensions calls get 0; with pins hidden the radius is 0 and
                        // those calls get the dp value instead.
                        int dp = AndroidExtensions.Dip(15, null);
                        e.PinRadius = value ? dp : 0;
                        AndroidExtensions.T(e, value ? 0 : dp);
                        AndroidExtensions.I(e, value ? 0 : dp);
                    });
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        internal bool ShowLabels {
            get {
                // Reads only MinLabel, relying on the setter toggling both labels together.
                return AndroidExtensions.NotDestroyed<SD, bool>(this.MinLabel, (SD label) => label.Visibility == ViewStates.Visible);
            }
            set {
                Android.Views.View minView = AndroidExtensions.NotDestroyed<SD, Android.Views.View>(this.MinLabel, (SD label) => AndroidExtensions.T(label, value, true));
                Android.Views.View maxView = AndroidExtensions.NotDestroyed<SD, Android.Views.View>(this.MaxLabel, (SD label) => AndroidExtensions.T(label, value, true));
            }
        }

        internal Color BarColor {
            set {
                try {
                    AndroidExtensions.NotDestroyed<SliderBar>(Bar, (SliderBar e) => {
                        // One colour is applied to the selector, ticks, connecting line and pin.
                        e.SetSelectorColor((int)value);
                        e.SetTickColor((int)value);
                        e.SetConnectingLineColor((int)value);
                        e.SetPinColor((int)value);
                    });
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) {
            base.OnLayout(changed, l, t, r, b);
        }

        internal Color PinTextColor {
            set {
                try {
                    AndroidExtensions.NotDestroyed<SliderBar>(Bar, (SliderBar e) => e.SetPinTextColor((int)value));
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        internal Color LabelTextColor {
            set {
                try {
                    AndroidExtensions.NotDestroyed<SD>(this.MinLabel, (SD label) => label.SetTextColor(value));
                    AndroidExtensions.NotDestroyed<SD>(this.MaxLabel, (SD label) => label.SetTextColor(value));
                } catch (Exception exception) {
                    AndroidExtensions.Debug(exception, null, true, false);
                }
            }
        }

        private void Initialize() {
            // Lays children out in a horizontal row. Turning clipping off lets children draw
            // outside their own bounds.
            base.YIN(Android.Widget.Orientation.Horizontal);
            this.SetClipChildren(false);


            // The bar must exist before the colour setters below, which act on it through
            // NotDestroyed.
            this.Bar = new SliderBar(this.Context);
            Bar.SetOnRangeBarChangeListener(this);
            // Zero width with weight 1 lets the bar take all the space left over by the two
            // wrap-content labels.
            Bar.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.WrapContent) { Gravity = GravityFlags.Center, Weight = 1 };
            // Range mode is off, so the bar acts as a single-value slider, which matches
            // ApplyValue placing both pins on one value.
            Bar.SetRangeBarEnabled(false);
            this.BarColor = Style.C[OJK.N(25382)];
            this.LabelTextColor = Style.C[OJK.N(15005)];
            // Uses the Style colour for the first key when Style.R reports it, otherwise the
            // colour for the second key.
            this.PinTextColor = Style.R(OJK.N(16231), true) ? Style.C[OJK.N(16231)] : Style.C[OJK.N(16303)];

            LinearLayout.LayoutParams labelLayoutParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { Gravity = GravityFlags.Center};
            this.MinLabel = new SD(this.Context, null, Style) { LayoutParameters = labelLayoutParams };
            this.MaxLabel = new SD(this.Context, null, Style) { LayoutParameters = labelLayoutParams };

            AndroidExtensions.T(this, new Android.Views.View[] { MinLabel, Bar, MaxLabel });

            // Pins and labels start visible. UpdateBar then places the pins at currentValue, and
            // Bind pushes the initial value out.
            this.ShowPins = true;
            this.ShowLabels = true;
            UpdateBar();
            Bind();
        }

        private void UpdateBar() {
            try {
                // ApplyValue runs on the bar through NotDestroyed, and exceptions from the library
                // are logged rather than thrown.
                AndroidExtensions.NotDestroyed<SliderBar>(this.Bar, ApplyValue);
            } catch (Exception exception) {
                AndroidExtensions.Debug(exception, null, true, false);
            }
        }

        public override object Value {
            get {
                return currentValue;
            }
            set {
                // The input is converted through BN.aeu. If no number comes back, the call is
                // ignored and the old value stays.
                double? number = BN.aeu(value);
                if (!number.HasValue) return;
                currentValue = (float)number.Value;
                UpdateBar();
            }
        }

        public bool IsRequired { get; set; }

        public string DataType { get; set; }

        public WSInputParameter ParameterBinding { get; set; }

        public void Bind() {
            // Without a binding nothing is pushed. Otherwise the current value is handed to
            // ParameterBinding.I with false.
            if (ParameterBinding == null) return;
            var isValid = Validate();
            ParameterBinding.I(GetValue(), false);
        }

        public bool Validate() {
            return true;
        }

        public bool Validate(out string errorMessage) {
            errorMessage = string.Empty;
            return Validate();
        }

        public void Reset() {
            // Goes through the Value setter, so the pins also move to DefaultValue.
            Value = this.DefaultValue;
        }

        public object GetValue() {
            return Value;
        }

        #region RangeBar.IOnRangeBarChangeListener
        public void OnRangeChangeListener(RangeBar bar, int leftPinIndex, int rightPinIndex, string leftPinValue, string rightPinValue) {
            // Turns the right pin's index back into a number: TickStart 0, TickInterval 0.5 and
            // index 4 give 2.0. This updates currentValue without calling UpdateBar, because the
            // bar already shows that position.
            currentValue = (float)(bar.TickStart + rightPinIndex * bar.TickInterval);
            Bind();
        }
        #endregion RangeBar.IOnRangeBarChangeListener

        /// <summary>
        /// SeekBar-taking members with empty bodies; calling them has no effect.
        /// </summary>
        public void YIN(SeekBar Q) {
        }

        public void SIN(SeekBar Q) {
        }

        private void ApplyValue(SliderBar Q) {
            // Both pins get the same value, since range mode is disabled.
            Q.SetRangePinsByValue(currentValue, currentValue);
        }
    }
}
