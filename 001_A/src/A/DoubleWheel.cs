/*
 * Builds a numeric spinner: a FrameLayout with a decrease button on the left, an increase button
 * on the right, and a label between them showing the rounded value through Format. Pressing a
 * button moves the value one whole step and starts a repeating PulseTimer that calls Step, where
 * acceleration grows and velocity decays on each tick, so held presses speed up. Releasing stops
 * the timer and raises ValueChanged. The float value is clamped to the optional MinValue and
 * MaxValue, and lastValue tracks the rounded value so that changes can be detected.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Android.Graphics;
using Android.Util;

namespace A {
    internal sealed class DoubleWheel: Android.Widget.FrameLayout, Android.Views.View.IOnTouchListener
{
    private Pelvedor.DWButton decreaseButton;
    private Pelvedor.DWButton increaseButton;
    private NX         valueLabel;
    /// <summary>
    /// Unrounded position; Value rounds it half away from zero.
    /// </summary>
    private float currentValue;
    /// <summary>
    /// Motion state for Step; both fields are zeroed on release, so the next press starts from
    /// rest.
    /// </summary>
    private float velocity = 0f;
    private float acceleration = 0f;
    private String format = IPC.D(178491);
    /// <summary>
    /// Rounded value last seen; NotifyIfChanged compares against it.
    /// </summary>
    private int lastValue = 0;
    /// <summary>
    /// Non-null only while a button is held.
    /// </summary>
    private global::Pelvedor.PulseTimer repeatTimer;

    /// <summary>
    /// Null on either side means no bound on that side.
    /// </summary>
    private int? minValue, maxValue = null;

    private Pelvedor.Style style = null;

    public Pelvedor.Style Style { get { return  style; } private set { style = value; } }

    public DoubleWheel(Context context, Pelvedor.Style style) : base(context) {format = IPC.D(178491);
        this.Initialize(style);
    }

    /// <summary>
    /// Skips Initialize, so the buttons and label are not created here.
    /// </summary>
    public DoubleWheel(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
    }

    public DoubleWheel(Context context, Android.Util.IAttributeSet attrs, Pelvedor.Style style) : base(context, attrs) {format = IPC.D(178491);
        this.Initialize(style);
    }

    /// <summary>
    /// Raised from NotifyIfChanged when the rounded value changes, and on every release.
    /// </summary>
    public event Action ValueChanged;

    public NX Label {
        get
        {
            return this.valueLabel;
        }
    }

    public string Format {
        get { return format;           }
        // Setting the format redraws the label at once, so Initialize must already have created
        // valueLabel.
        set { format = value; this.UpdateLabel(); }
    }

    public int Value {
        get
        {
            // Rounds half away from zero: 2.5 gives 3, -2.5 gives (int)-3.0 = -3, and 2.4 gives
            // (int)2.9 = 2.
            return (int)(this.currentValue < 0 ? this.currentValue - 0.5f : this.currentValue + 0.5f);
        }

        set
        {
                // Setting both fields means the next check sees no change, so assigning Value does
                // not raise ValueChanged by itself.
                this.currentValue = value;
                this.lastValue = value;
                this.UpdateLabel();
        }
    }

    private void UpdateLabel() {
        valueLabel.ZR = string.Format(format, this.Value);
    }

    private void Step() {
        // Example after pressing increase: acceleration 0.02 becomes 0.022, velocity goes from 0
        // to 0.022 and is damped to 0.0198, and the position moves by 0.0198. Each later tick
        // multiplies acceleration by 1.1 again.
        this.acceleration *= 1.1f;
        this.velocity += this.acceleration;
        this.velocity *= 0.9f;
        this.currentValue += this.velocity;

       // Compares the float against the integer bounds and snaps onto them; the minimum is checked
       // first.
       if (MinValue != null && this.currentValue < (int)MinValue) {
        this.currentValue = (int)MinValue;
       } else if (MaxValue != null && this.currentValue > (int)MaxValue) {
        this.currentValue = (int)MaxValue;
       }

        // The change check and label update are handed to OE.C, then lastValue takes the new
        // rounded value.
        OE.C(this.NotifyIfChanged);
        this.lastValue = this.Value;
    }

private void NotifyIfChanged() {
    // Only a change of the rounded value raises ValueChanged; the label is refreshed either way.
    if (this.Value != this.lastValue) {
        if (this.ValueChanged != null) {
            this.ValueChanged();
        }
    }
    this.UpdateLabel();
}
    //events:
    private void OnPressed(Object sender, EventArgs e) {
        // Any sender other than increaseButton counts as decrease.
        float direction = sender == this.increaseButton ? 1 : -1;
        // Snaps to the rounded value before adding the step: at 4.6 (Value 5), a press on increase
        // sets 6 before Step adds its small drift.
        this.currentValue = this.Value + direction;
        this.acceleration = direction * 0.02f;
        this.Step();
        // Only one timer is kept, and its interval argument is 100.
        if (this.repeatTimer == null) {
            this.repeatTimer = global::Pelvedor.PulseTimerManager.CreateRepeatingTimer(100, this.Step);
        }
    }

    private void OnReleased(Object sender, EventArgs e) {
        this.velocity = 0;
        this.acceleration = 0;
        // Raised on every release, even when the value did not change.
        if (this.ValueChanged != null) {
            this.ValueChanged();
        }
        if (this.repeatTimer != null) {
            this.repeatTimer.Dispose();
            this.repeatTimer = null;
        }
    }

    public bool OnTouch(Android.Views.View v, MotionEvent e) {
        // Both buttons share this listener: Up and Cancel release, Down presses, and returning
        // true reports each event as consumed.
        if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) {
            this.OnReleased(v, null);
        }
        if (e.Action == MotionEventActions.Down) {
            this.OnPressed(v, null);
        }
        return true;
    }

    private void Initialize(Pelvedor.Style style)
    {
        KTL.D(style);

        // Load the buttons
        Style = style;
        int               margin = (int)DPF.D(20, ComplexUnitType.Dip);
        this.decreaseButton = new Pelvedor.DWButton(base.Context, Pelvedor.DWButtonType.SpinnerDecrease, this.Resources.GetDrawable(2130837577), style);
        this.decreaseButton.Text = IPC.D(178479);
        Pelvedor.AndroidExtensions.D(this.decreaseButton, style, TypefaceStyle.Bold, "");
        this.decreaseButton.SetTextSize(ComplexUnitType.Dip, 30);
        // Both buttons get the same 49 by 90 size and vertical centring; the decrease button sits
        // at the left and the increase button at the right.
        Android.Widget.FrameLayout.LayoutParams buttonParams = new Android.Widget.FrameLayout.LayoutParams((int)DPF.D(49, ComplexUnitType.Dip), (int)DPF.D(90, ComplexUnitType.Dip));
        buttonParams.Gravity = GravityFlags.Left | GravityFlags.Center;
        buttonParams.SetMargins((int)DPF.D(10, ComplexUnitType.Dip), margin, margin, margin);
        this.AddView(this.decreaseButton, buttonParams);
        this.decreaseButton.SetOnTouchListener(this);

        this.increaseButton = new Pelvedor.DWButton(base.Context, Pelvedor.DWButtonType.SpinnerIncrease, this.Resources.GetDrawable(2130837578), style);
        this.increaseButton.Text = IPC.D(178484);
        Pelvedor.AndroidExtensions.D(this.increaseButton, style, TypefaceStyle.Bold, "");
        this.increaseButton.SetTextSize(ComplexUnitType.Dip, 30);
        buttonParams = new Android.Widget.FrameLayout.LayoutParams((int)DPF.D(49, ComplexUnitType.Dip), (int)DPF.D(90, ComplexUnitType.Dip));
        buttonParams.Gravity = GravityFlags.Right | GravityFlags.Center;
        this.AddView(this.increaseButton, buttonParams);
        buttonParams.SetMargins(margin, margin, (int)DPF.D(10, ComplexUnitType.Dip), margin);
        this.increaseButton.SetOnTouchListener(this);

        // Set up the text area.
        this.valueLabel = new NX(base.Context);
        this.valueLabel.SetTextColor(style.BodyColor);
        Pelvedor.AndroidExtensions.D(this.valueLabel, style, TypefaceStyle.Bold, "");
        this.valueLabel.SetTextSize(ComplexUnitType.Dip, 24);
        this.valueLabel.Gravity = GravityFlags.Center;
        // -1 is MATCH_PARENT for both dimensions; centerParams and labelParams are the same
        // object, and the side margins keep the label clear of the buttons.
        Android.Widget.FrameLayout.LayoutParams centerParams = new Android.Widget.FrameLayout.LayoutParams(-1, -1);
        centerParams.Gravity = GravityFlags.Center;
        Android.Widget.FrameLayout.LayoutParams labelParams = centerParams;
        labelParams.SetMargins((int)DPF.D(60, ComplexUnitType.Dip), 0, (int)DPF.D(49, ComplexUnitType.Dip), 0);
        this.AddView(this.valueLabel, labelParams);
    }

    /// <summary>
    /// The bounds are read only in Step, so setting them does not clamp the current value until the
    /// next tick.
    /// </summary>
    public int? MinValue {
        get { return minValue; }
        set { minValue = value; }
    }

    public int? MaxValue {
        get { return maxValue; }
        set { maxValue = value; }
    }
}
}
