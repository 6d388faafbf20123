/*
 * Swings the two pages like door panels. The left page turns around its right edge and the right
 * page around its left edge, so their shared edge stays fixed while the offset runs from 0 to 1.
 * The integer value of Type multiplies both angles, setting the direction in which they turn.
 */
using System;
using Com.NineOldAndroids.Views;
using Android.Views;

namespace Pelvedor.Components.Animation.Transition
{	
	/// <summary>
	/// Open rotation transition.
	/// </summary>
	internal sealed class OpenRotationTransition : Transition.ITransition
	{
		#region Fields
		internal UAK Type;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OpenRotationTransition"/> class.
		/// </summary>
		/// <param name="type">Rotation Type</param>
		internal OpenRotationTransition(UAK type = UAK.VerticalLeft)
		{
			Type = type;
		}
		#endregion
		#region Methods
		/// <inheritdoc/>
		public void Animate (TransitionInfo info)
		{
			// Avoid placing initial rotation.
			if (info.Direction == TransitionDirection.None) return;

			if (info.Left != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration (info.Left);

				ViewHelper.SetPivotX (info.Left, info.Left.MeasuredWidth);
				ViewHelper.SetPivotY (info.Left, info.Left.MeasuredHeight * 0.5f);
				// With Type value 1, offset 0.5 gives Left 45 degrees and Right -45. At offset 1,
				// Left reaches 90 and Right reaches 0, lying flat.
				ViewHelper.SetRotationY (info.Left, ((int)Type) * 90.0f * info.PositionOffset);
			}

			if (info.Right != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration (info.Right);

				ViewHelper.SetPivotX (info.Right, 0.0f);
				ViewHelper.SetPivotY (info.Right, info.Right.MeasuredHeight * 0.5f);
				ViewHelper.SetRotationY (info.Right, ((int)Type) * -90.0f * (1.0f - info.PositionOffset));
			}
		}
		#endregion
	}
}
