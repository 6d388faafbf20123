/*
 * Tilts the whole container about its centre while paging, with the sign set by the direction,
 * then enables layers on both pages.
 */
using System;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	internal class ScrollTransition : ITransition
	{
		private float rotation;

		public void Animate(TransitionInfo info)
		{
			if (info.Direction==TransitionDirection.None) return;

			if (info.Container!=null)
			{
				// (1 - cos 2πx)/2·30 is 0 at offsets 0 and 1, and peaks at 30 degrees at offset
				// 0.5.
				rotation = ((float)(1-Math.Cos(2*Math.PI*info.PositionOffset)))/2*30;

				ViewHelper.SetRotationY(info.Container,(int)info.Direction*rotation);
				ViewHelper.SetPivotX(info.Container,info.Container.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Container,info.Container.MeasuredHeight*.5f);

				TransitionUtils.ManageLayer
				(
					view: info.Left,
		 			enable: true
				);

				TransitionUtils.ManageLayer
				(
					view: info.Right,
					enable: true
				);
			}
		}
	}
}
