/*
 * Declares one Animate method that takes a TransitionInfo and returns nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Pelvedor.Components.Animation.Transition;

namespace A
{
	interface ZGF
	{
		void Animate(TransitionInfo info);
	}
}
