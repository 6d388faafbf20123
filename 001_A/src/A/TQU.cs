/*
 * A state-list drawable that maps focused, pressed and default states to drawables, either given
 * directly or built as ZQU gradients from color arrays. Without a pressed drawable, the focused
 * one is reused.
 */
#region

using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Util;
using Pelvedor;
using Pelvedor.Controls;

#endregion

namespace A
{
	internal class TQU : StateListDrawable
	{
		public TQU(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public TQU(int[] normal, int[] focused, int[] pressed = null)
		{
			var normalDrawable = new ZQU(normal);
			var focusedDrawable = new ZQU(focused);
			var pressedDrawable = pressed == null ? focusedDrawable : new ZQU(pressed);
			var focusedState = 16842908; // state_focused
			var pressedState = 16842919; // state_pressed
			AddState(new[] {focusedState}, focusedDrawable);
			AddState(new[] {pressedState}, pressedDrawable);
			// A state list picks the first matching entry, so a view that is both focused and
			// pressed shows the focused drawable; this default entry applies only when neither
			// state is set.
			AddState(new[] {-pressedState, -focusedState}, normalDrawable);
		}

		
		public TQU(Drawable normal, Drawable focused, Drawable pressed = null)
		{
			pressed = pressed == null ? focused : pressed;
			var focusedState = 16842908; // state_focused
			var pressedState = 16842919; // state_pressed
			AddState(new[] {focusedState}, focused);
			AddState(new[] {pressedState}, pressed);
			AddState(new[] {-pressedState, -focusedState}, normal);
		}
	}
}
