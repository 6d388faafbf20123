/*
 * Cross-fades the two pages beside a scroll position by their offset. With LockPosition set, it
 * also holds them in place and switches their visibility and z-order, so the change reads as a
 * fade rather than a slide.
 */
using System;
using Android.Views;
using Pelvedor.Components.Animation.Transition;
using Com.NineOldAndroids.Views;

namespace A
{
    internal sealed class FadeTransition : Pelvedor.Components.Animation.Transition.ITransition
    {
        private Boolean lockPosition;

        internal FadeTransition(Boolean lockPosition = false)
        {
            LockPosition = lockPosition;
        }

        internal Boolean LockPosition
        {
            get { return lockPosition; }
            set { lockPosition = value; }
        }

        public void Animate(TransitionInfo info)
        {
            if (info.Left != null)
            {
                // Alphas add up to 1; at offset 0.25 the left page gets 0.75 and the right page
                // 0.25.
                ViewHelper.SetAlpha(info.Left, 1 - info.PositionOffset);
            }
            if (info.Right != null)
            {
                ViewHelper.SetAlpha(info.Right, info.PositionOffset);
            }
            if (LockPosition)
            {
                TransitionUtils.LockPosition(info);
                TransitionUtils.ManageLayer(info.Left, true);
                TransitionUtils.ManageLayer(info.Right, true);

                if (info.Left != null)
                {
                    // Each page is hidden once it is almost transparent: the left above 0.9, the
                    // right below 0.1.
                    info.Left.Visibility = info.PositionOffset > .9 ? ViewStates.Invisible : ViewStates.Visible;
                    // At offset 0.5 the front page switches, so the more opaque page is always
                    // drawn on top.
                    if (info.PositionOffset < .5)
                        info.Left.BringToFront();
                }
                if (info.Right != null)
                {
                    info.Right.Visibility = info.PositionOffset < .1 ? ViewStates.Invisible : ViewStates.Visible;
                    if (info.PositionOffset > .5)
                        info.Right.BringToFront();
                }
            }
        }
    }
}
