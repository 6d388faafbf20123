/*
 * Builds a state-list background that shows one drawable when focused, one when pressed and one
 * when neither applies. It can be built either from gradient colour arrays or from ready-made
 * drawables. When the pressed input is missing, the focused one is reused.
 */
using Android.Content;
using Android.Runtime;
using System;

namespace A
{
    internal sealed class ChildDrawable : Android.Graphics.Drawables.StateListDrawable
    {
        /// <summary>
        /// Used when the Android runtime wraps an existing Java instance.
        /// </summary>
        public ChildDrawable(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ChildDrawable(int[] normalColors, int[] focusedColors, int[] pressedColors = null)
        {
            var normal = new GradientColorDrawable(normalColors);
            var focused = new GradientColorDrawable(focusedColors);
            var pressed = pressedColors == null ? focused : new GradientColorDrawable(pressedColors);
            var state_focused = Android.Resource.Attribute.StateFocused;
            var state_pressed = Android.Resource.Attribute.StatePressed;
            // A StateListDrawable picks the first entry whose states all match, so focus wins when
            // a view is both focused and pressed. The negated ids on the last entry mean not
            // pressed and not focused, which makes that entry the idle look.
            AddState(new[] { state_focused }, focused);
            AddState(new[] { state_pressed }, pressed);
            AddState(new[] { -state_pressed, -state_focused }, normal);
        }

        public ChildDrawable(Android.Graphics.Drawables.Drawable idleBackground, Android.Graphics.Drawables.Drawable focusedBackground, Android.Graphics.Drawables.Drawable pressedBackground = null)
        {
            pressedBackground = pressedBackground == null ? focusedBackground : pressedBackground;
            var state_focused = Android.Resource.Attribute.StateFocused;
            var state_pressed = Android.Resource.Attribute.StatePressed;
            AddState(new[] { state_focused }, focusedBackground);
            AddState(new[] { state_pressed }, pressedBackground);
            AddState(new[] { -state_pressed, -state_focused }, idleBackground);
        }
    }
}
