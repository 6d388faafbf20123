/*
 * Flips the two pages top over bottom around their horizontal center axes as the scroll offset
 * runs from 0 to 1. Before that, AnimationUtilities.Transition translates them sideways by the
 * offset. Each page is hidden while turned past 90 degrees, so only its face is drawn, and it is
 * shown again once it is back within range.
 */
using Com.NineOldAndroids.Views;
using Android.Util;
using Android.Views;

namespace Pelvedor.Components.Animation.Transition
{	
	/// <summary>
	/// Vertical flip transition.
	/// </summary>
	internal sealed class FlipVerticalTransition : Transition.ITransition 
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="FlipVerticalTransition"/> class.
		/// </summary>
		public FlipVerticalTransition()
		{
		}
		#endregion
		#region Fields
		float _pos;
		#endregion
		#region Methods
		/// <inheritdoc/>
		public void Animate (TransitionInfo info)
		{
			if (info.Direction == TransitionDirection.None) return;

			AnimationUtilities.Transition(info);

			if (info.Left != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration (info.Left);

				// Left tilts from 0 to 180 degrees. For example, offset 0.25 gives 45, so Left
				// stays visible and is turned 45 degrees about X.
				_pos = 180.0f * info.PositionOffset;

				if (_pos > 90)
				{
					info.Left.Visibility = ViewStates.Invisible;
				}
				else
				{
					if (info.Left.Visibility == ViewStates.Invisible)
					{
						info.Left.Visibility = ViewStates.Visible;
					}

					ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
					ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);

					ViewHelper.SetRotationX(info.Left, _pos);
				}
			}

			if (info.Right != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration (info.Right);

				// Right tilts from -180 to 0. Offset 0.25 gives -135, which is below -90, so Right
				// stays hidden until the offset passes 0.5.
				_pos = -180.0f * (1.0f - info.PositionOffset);

				if (_pos < -90)
				{
					info.Right.Visibility = ViewStates.Invisible;
				}
				else
				{
					if (info.Right.Visibility == ViewStates.Invisible)
					{
						info.Right.Visibility = ViewStates.Visible;
					}

					ViewHelper.SetPivotX(info.Right, info.Right.MeasuredWidth * 0.5f);
					ViewHelper.SetPivotY(info.Right, info.Right.MeasuredHeight * 0.5f);

					ViewHelper.SetRotationX(info.Right, _pos);
				}
			}
		}
		#endregion
	}
}
