/*
 * Scales the two pages of a paged view about their centres as the swipe offset moves from 0 to 1,
 * and for one type also cross-fades them. The JPK value passed to the constructor picks the
 * formula. With Q, the leaving page shrinks and the arriving page grows to normal size. With any
 * other value, both pages run between 1.5 and 1.
 */
using A;
using Pelvedor.Components.Animation.Transition;

namespace Pelvedor.Components.Animation.Transition
{
    internal sealed class ZoomTransition : Transition.ITransition
    {
        private const float HalfScale = 0.5f;

        /// <summary>
        /// Fixed at construction; it picks the scale formula and decides whether alpha changes.
        /// </summary>
        private JPK type;

        private float scale;

        internal ZoomTransition(JPK type)
        {
            Type = type;
        }

        private JPK Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public void Animate(TransitionInfo info)
        {
            if (info.Direction == TransitionDirection.None)
            {
                return;
            }
            if (info.Left != null)
            {
                TransitionUtils.ManageLayer(info.Left, true);
                // With Q, offset 0 gives a scale of 1 and offset 1 gives 0.5; otherwise offset 0
                // gives 1 and offset 1 gives 1.5.
                this.scale = ((Type == JPK.Q) ? (0.5f + 0.5f * (1f - info.PositionOffset)) : (1.5f - 0.5f * (1f - info.PositionOffset)));
                Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetScaleX(info.Left, this.scale);
                Com.NineOldAndroids.Views.ViewHelper.SetScaleY(info.Left, this.scale);
                if (Type == JPK.N)
                {
                    // Only N fades: the left page goes from opaque at offset 0 to transparent at
                    // offset 1.
                    Com.NineOldAndroids.Views.ViewHelper.SetAlpha(info.Left, 1f - info.PositionOffset);
                }
            }
            if (info.Right != null)
            {
                TransitionUtils.ManageLayer(info.Right, true);
                // Mirrors the left page. With Q the scale runs from 0.5 to 1, and with other types
                // from 1.5 to 1, so the page reaches normal size at offset 1.
                this.scale = ((Type == JPK.Q) ? (0.5f + 0.5f * info.PositionOffset) : (1.5f - 0.5f * info.PositionOffset));
                Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Right, info.Right.MeasuredWidth * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Right, info.Right.MeasuredHeight * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetScaleX(info.Right, this.scale);
                Com.NineOldAndroids.Views.ViewHelper.SetScaleY(info.Right, this.scale);
                if (Type == JPK.N)
                {
                    // The right page fades in from transparent at offset 0 to opaque at offset 1.
                    Com.NineOldAndroids.Views.ViewHelper.SetAlpha(info.Right, info.PositionOffset);
                }
            }
        }
    }
}
