/*
 * Scales both pages about their centres as the offset runs from 0 to 1. The In type shrinks the
 * left page from 1 to 0.5 and grows the right page from 0.5 to 1. The Out type grows the left page
 * to 1.5, shrinks the right page from 1.5 to 1, and cross-fades the two.
 */
using System;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	internal class ZoomTransition : ITransition
	{
		private const float ZOOM_MAX = 0.5f;
		private float scale;

		private ZoomTransitionType Type { get; set; }

		internal ZoomTransition(ZoomTransitionType type) => Type = type;

		public void Animate(TransitionInfo info)
		{
			if (info.Direction==TransitionDirection.None) return;

			if (info.Left!=null)
			{
				TransitionUtils.ManageLayer
				(
					view: info.Left,
		 			enable: true
				);

				// Example: an offset of 0.4 gives a scale of 0.8 for In and 1.2 for Out.
				scale = Type==ZoomTransitionType.In?0.5f+0.5f*(1-info.PositionOffset):1.5f-(0.5f*(1-info.PositionOffset));

				ViewHelper.SetPivotX(info.Left,info.Left.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Left,info.Left.MeasuredHeight*.5f);
				ViewHelper.SetScaleX(info.Left,scale);
				ViewHelper.SetScaleY(info.Left,scale);

				// Under Out, the left page's alpha and the right page's alpha always sum to 1, so
				// one fades out as the other fades in.
				if (Type==ZoomTransitionType.Out)
					ViewHelper.SetAlpha(info.Left,1-info.PositionOffset);
			}

			if (info.Right!=null)
			{
				TransitionUtils.ManageLayer
				(
					view: info.Right,
		 			enable: true
				);

				// The right page uses the offset directly, the reverse of the left page's (1 -
				// offset).
				scale = Type==ZoomTransitionType.In?0.5f+(0.5f*info.PositionOffset):1.5f-(0.5f*info.PositionOffset);

				ViewHelper.SetPivotX(info.Right,info.Right.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Right,info.Right.MeasuredHeight*.5f);
				ViewHelper.SetScaleX(info.Right,scale);
				ViewHelper.SetScaleY(info.Right,scale);

				if (Type==ZoomTransitionType.Out)
					ViewHelper.SetAlpha(info.Right,info.PositionOffset);
			}
		}
	}
}
