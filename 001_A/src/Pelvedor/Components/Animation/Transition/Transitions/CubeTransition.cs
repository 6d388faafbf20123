/*
 * Rotates the two adjacent pages around the Y axis about their shared edge, in proportion to the
 * scroll offset, to form a cube effect.
 */
using System;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	class CubeTransition : ITransition
	{
		internal CubeTransitionType Type;

        internal CubeTransition(CubeTransitionType type = CubeTransitionType.In) {
            Type = type;
        }

        public void Animate (TransitionInfo info)
		{
			if (info.Direction == TransitionDirection.None)
				return;

			if (info.Left != null) 
			{
				TransitionUtils.ManageLayer (info.Left);
				Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth);
				Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);

				// Left pivots on its right edge and Right on its left edge. With a Type value of 1
				// and an offset of 0.25, Left turns 22.5 degrees and Right turns -67.5 degrees.
				Com.NineOldAndroids.Views.ViewHelper.SetRotationY(info.Left, (int) Type * 90 * info.PositionOffset);
			}

			if (info.Right != null) 
			{
				TransitionUtils.ManageLayer (info.Right);
				Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Right, 0);
				Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Right, info.Right.MeasuredHeight * 0.5f);

				Com.NineOldAndroids.Views.ViewHelper.SetRotationY(info.Right, (int) Type * -90 * (1 - info.PositionOffset));
			}
		}
	}
}
