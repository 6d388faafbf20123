/*
 * Builds a state list drawable for focused, pressed and normal looks, either from three gradient
 * color sets or from three ready drawables. A missing pressed entry reuses the focused one.
 */
using System;
using Android.Runtime;
using Android.Graphics;
using Android.Widget;
using Android.Graphics.Drawables;
using Pelvedor.Helpers;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Content;

namespace Pelvedor.Helpers {
	class UIGradientSelector : StateListDrawable {
		public UIGradientSelector (IntPtr ptr, JniHandleOwnership owner) : base (ptr, owner)
		{
		}

		public UIGradientSelector (int[] normalColors, int[] focusedColors, int[] pressedColors = null) {
			UIGradientDrawable normal   = new UIGradientDrawable(normalColors);
			UIGradientDrawable focused  = new UIGradientDrawable(focusedColors);
			UIGradientDrawable pressed  = (pressedColors == null) ? focused : new UIGradientDrawable(pressedColors);

			// A state list uses the first entry that matches. The negated pair, added last, is
			// therefore the fallback when the view is neither pressed nor focused, and a view that
			// is both focused and pressed shows the focused look.
			int ThreeStateFocused = global::Android.Resource.Attribute.StateFocused;
			int ThreeStatePressed = global::Android.Resource.Attribute.StatePressed;

		    //focus
		    AddState(new[] {ThreeStateFocused}, focused);
		    //pressed
		    AddState(new[] {ThreeStatePressed}, pressed);
		    //normal
		    AddState(new[] {-ThreeStatePressed, -ThreeStateFocused}, normal);
        }
        
        public UIGradientSelector (Drawable normal, Drawable focused, Drawable pressed = null) {
			pressed = (pressed == null) ? focused : pressed;

			int ThreeStateFocused = global::Android.Resource.Attribute.StateFocused;
			int ThreeStatePressed = global::Android.Resource.Attribute.StatePressed;

		    //focus
		    AddState(new[] {ThreeStateFocused}, focused);
		    //pressed
		    AddState(new[] {ThreeStatePressed}, pressed);
		    //normal
		    AddState(new[] {-ThreeStatePressed, -ThreeStateFocused}, normal);
        }
    }
}
