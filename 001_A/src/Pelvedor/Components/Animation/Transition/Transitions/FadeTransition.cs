/*
 * Cross-fades the two pages by scroll offset and can optionally pin them in place so that one
 * fades over the other.
 */
using Com.NineOldAndroids.Views;
using Android.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	class FadeTransition : ITransition
	{
		internal bool LockPosition { get; set; }

        internal FadeTransition(bool lockPosition = false) {
            LockPosition = lockPosition;
        }

        public void Animate(TransitionInfo info)
		{
			if (info.Left != null) {
				ViewHelper.SetAlpha (info.Left, 1 - info.PositionOffset);
			}

			if (info.Right != null) {
				ViewHelper.SetAlpha (info.Right, info.PositionOffset);
			}

			// When pinned, the pages overlap, so the nearly transparent one is hidden and the more
			// opaque one is brought to the front. At offset 0.95, Left is invisible and Right is
			// in front.
			if (LockPosition) {
				TransitionUtils.LockPosition (info);
				TransitionUtils.ManageLayer (info.Left);
				TransitionUtils.ManageLayer (info.Right);

				if (info.Left != null) {
					info.Left.Visibility = info.PositionOffset > 0.9 ? ViewStates.Invisible : ViewStates.Visible;
					if (info.PositionOffset < 0.5)
						info.Left.BringToFront ();
				}

				if (info.Right != null) {
					info.Right.Visibility = info.PositionOffset < 0.1 ? ViewStates.Invisible : ViewStates.Visible;
					if (info.PositionOffset > 0.5)
						info.Right.BringToFront ();
				}
			}
		}
	}
}
