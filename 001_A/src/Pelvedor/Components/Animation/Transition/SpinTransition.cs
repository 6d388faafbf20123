/*
 * Rotates both pages in the screen plane by up to 15 degrees as the offset runs from 0 to 1. Each
 * page pivots on the middle of its top edge when Type is KPK.Left, and on the middle of its bottom
 * edge otherwise. A vertical shift of container height times (1 - cos angle) is added as the page
 * turns. The integer value of Type scales both the angle and the shift, setting their direction.
 */
using System;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition
{	
	/// <summary>
	/// Spin transition.
	/// </summary>
	internal sealed class SpinTransition : Transition.ITransition
	{
		#region Constants
		const float PivotOffset = 15;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Components.Animation.Transition.SpinTransition"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		internal SpinTransition(KPK type)
		{
			Type = type;
		}
		#endregion
		#region Properties
		private KPK Type { get; set; }
		#endregion
		#region Fields
		float _pos;
		float _pos2;
		#endregion
		#region Methods
		/// <inheritdoc/>
		public void Animate(TransitionInfo info)
		{
			// Avoid initial rotation
			if (info.Direction == TransitionDirection.None) return;

			// Left to Right
			if (info.Left != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration(info.Left);

				// Left goes from 0 to 15 degrees times the Type value. For example, value 1,
				// offset 0.5 and container height 1000 give 7.5 degrees and 1000 - 1000 * cos 7.5°
				// ≈ 8.6 pixels.
				_pos = (int)Type * (PivotOffset * info.PositionOffset);
                _pos2 = (int)Type * (float)(info.Container.MeasuredHeight - 
				                     info.Container.MeasuredHeight
				                     * Math.Cos(_pos * Math.PI / 180.0));

				ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
				ViewHelper.SetPivotY(info.Left, Type == KPK.Left ? 0 : info.Left.MeasuredHeight);
				ViewHelper.SetTranslationY(info.Left, _pos2);
				ViewHelper.SetRotation(info.Left, _pos);
			}
			
			// Right -> Left
			if (info.Right != null)
			{
				AnimationUtilities.ApplyHardwareAcceleration(info.Right);

				// Right goes from -15 to 0 degrees, so at offset 1 it lies flat, with no shift,
				// where Left started.
				_pos = (int)Type * (-PivotOffset + PivotOffset * info.PositionOffset);
                _pos2 = (int)Type * (float)(info.Container.MeasuredHeight - 
				                     info.Container.MeasuredHeight
				                     * Math.Cos(_pos * Math.PI / 180.0));
				
				ViewHelper.SetPivotX(info.Right, info.Right.MeasuredWidth * 0.5f);
				ViewHelper.SetPivotY(info.Right, Type == KPK.Left ? 0 : info.Right.MeasuredHeight);
				ViewHelper.SetTranslationY(info.Right, _pos2);
				ViewHelper.SetRotation(info.Right, _pos);
			}
		}
		#endregion
	}
}
