/*
 * Flips the page pair around each page's horizontal centre axis by rotating on X. Both pages are
 * pinned in place, and each is hidden once its rotation passes 90 degrees so the back face is
 * never seen.
 */
using Android.Graphics;
using Android.Views;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	class FlipVerticalTransition : ITransition
	{
		private float rotation;

		public void Animate(TransitionInfo info)
		{
			if (info.Direction == TransitionDirection.None)
				return;

			TransitionUtils.LockPosition (info);

			if (info.Left != null) {
				TransitionUtils.ManageLayer (info.Left);
				// At offset 0.4, Left is at 72 degrees and stays visible, while Right is at -108
				// and is hidden. At 0.5, both are exactly at the 90-degree boundary and remain
				// visible.
				rotation = 180 * info.PositionOffset;
				if (rotation > 90) {
					info.Left.Visibility = ViewStates.Invisible;
				} else {
					// This brings back a page hidden by an earlier frame when the scroll moves the
					// rotation back under 90 degrees.
					if (info.Left.Visibility == ViewStates.Invisible)
						info.Left.Visibility = ViewStates.Visible;
					ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
					ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);
					ViewHelper.SetRotationX(info.Left, rotation);
				}
			}

			if (info.Right != null) {
				TransitionUtils.ManageLayer (info.Right);                                                                                                               
				rotation = -180 * (1 - info.PositionOffset);
				if (rotation < -90) {
					info.Right.Visibility = ViewStates.Invisible;
				} else {
					if (info.Right.Visibility == ViewStates.Invisible)
						info.Right.Visibility = ViewStates.Visible;
					ViewHelper.SetPivotX (info.Right, info.Right.MeasuredWidth * 0.5f);
					ViewHelper.SetPivotY (info.Right, info.Right.MeasuredHeight * 0.5f);
					ViewHelper.SetRotationX (info.Right, rotation);
				}
			}
		}
	}
}
