/*
 * Swings the two pages about a horizontal centre pivot at their top or bottom edge. As the page
 * offset runs from 0 to 1, the left page turns from 0 to 15 degrees and the right page from -15 to
 * 0, both scaled by the integer value of the type. Each page is also moved vertically by the arc
 * that its rotation opens.
 */
using System;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	internal class RotateTransition : ITransition
	{
		private const float      ROT_MAX = 15f;
		private float            rotation,
		                         translation;

		private RotateTransitionType Type { get; set; }

		internal RotateTransition(RotateTransitionType type) => Type = type;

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

				// Example: an offset of 0.5 gives a rotation of 7.5 times the type's integer
				// value.
				rotation    = (int)Type*(ROT_MAX*info.PositionOffset);
				// The translation is the container height times (1 - cos rotation). At 15 degrees
				// this is about 3.4% of the height.
				translation = (int)Type*(float)(info.Container.MeasuredHeight-info.Container.MeasuredHeight*Math.Cos((rotation*Math.PI)/180));

				ViewHelper.SetPivotX(info.Left,info.Left.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Left,Type==RotateTransitionType.Up?0:info.Left.MeasuredHeight);
				ViewHelper.SetTranslationY(info.Left,translation);
				ViewHelper.SetRotation(info.Left,rotation);
			}

			if (info.Right!=null)
			{
				TransitionUtils.ManageLayer
				(
					view: info.Right,
		 			enable: true
				);

				// The right page mirrors the left page: it starts at -15 at offset 0 and comes to
				// rest at 0 at offset 1.
				rotation    = (int)Type*(-ROT_MAX+ROT_MAX*info.PositionOffset);
				translation = (int)Type*(float)(info.Container.MeasuredHeight-info.Container.MeasuredHeight*Math.Cos((rotation*Math.PI)/180));

				ViewHelper.SetPivotX(info.Right,info.Right.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Right,Type==RotateTransitionType.Up?0:info.Right.MeasuredHeight);
				ViewHelper.SetTranslationY(info.Right,translation);
				ViewHelper.SetRotation(info.Right,rotation);
			}
		}
	}
}
