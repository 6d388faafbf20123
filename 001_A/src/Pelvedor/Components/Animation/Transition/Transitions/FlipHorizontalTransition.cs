/*
 * Flips the page pair around each page's vertical centre axis. LockPosition stacks both pages at
 * the same place. Each page turns up to 180 degrees across the scroll but is hidden once it passes
 * 90, so its back face never shows and the other page shows through.
 */
using Android.Graphics;
using Android.Views;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	class FlipHorizontalTransition : ITransition
	{
		private float rotation;

		public void Animate(TransitionInfo info)
		{
			if (info.Direction == TransitionDirection.None)
				return;

			TransitionUtils.LockPosition (info);

			if (info.Left != null) {
				TransitionUtils.ManageLayer (info.Left);
				// The rotation field is reused for both pages and is overwritten before each use.
				// At offset 0.6, Left reaches 108 degrees and is hidden, while Right is at -72 and
				// is drawn.
				rotation = 180 * info.PositionOffset;
				if (rotation > 90) {
					info.Left.Visibility = ViewStates.Invisible;
				} else {
					// This restores a page that an earlier frame hid, which happens when the
					// scroll reverses back under 90 degrees.
					if (info.Left.Visibility == ViewStates.Invisible)
						info.Left.Visibility = ViewStates.Visible;
					ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
					ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);
					ViewHelper.SetRotationY(info.Left, rotation);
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
					ViewHelper.SetRotationY (info.Right, rotation);
				}
			}
		}
	}
}
