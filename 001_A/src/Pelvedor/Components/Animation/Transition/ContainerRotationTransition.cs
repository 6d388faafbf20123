/*
 * Tilts the whole container around its vertical center axis while pages scroll. The tilt peaks
 * mid-scroll and is flat at both ends. The left and right pages also get hardware layers.
 */
using System;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition
{	
	/// <summary>
	/// Container rotation transition.
	/// </summary>
	internal sealed class ContainerRotationTransition : Transition.ITransition 
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerRotationTransition"/> class.
		/// </summary>
		public ContainerRotationTransition()
		{
		}
		#endregion
		#region Fields
		private float _pos;
		#endregion
		#region Methods
		/// <inheritdoc/>
		public void Animate (TransitionInfo info)
		{
			// Avoid initial rotation
			if(info.Direction == TransitionDirection.None) return;

			if (info.Container != null)
			{
				// Half a cosine wave scaled to 30 degrees: offsets 0 and 1 give 0, and offset 0.5
				// gives (1 - cos π) / 2 * 30 = 30.
				_pos = (float) (1.0 - Math.Cos(2 * Math.PI * info.PositionOffset)) / 2 * 30f;

				ViewHelper.SetRotationY(info.Container, (int)info.Direction * _pos);
				ViewHelper.SetPivotX(info.Container, info.Container.MeasuredWidth * 0.5f);
				ViewHelper.SetPivotY(info.Container, info.Container.MeasuredHeight * 0.5f);

				AnimationUtilities.ApplyHardwareAcceleration(info.Left);
				AnimationUtilities.ApplyHardwareAcceleration(info.Right);
			}
		}
		#endregion
	}
}
