using Com.NineOldAndroids.Views;
using Pelvedor.Components.Views;

namespace Pelvedor.Components.Animation.Transition
{	
	/// <summary>
	/// Outline transition.
	/// </summary>
	internal sealed class OutlineTransition : Transition.ITransition
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OutlineTransition"/> class.
		/// </summary>
		public OutlineTransition()
		{
		}
		#endregion
		#region Methods
		/// <inheritdoc/>
		public void Animate(TransitionInfo info)
		{
			// Only Left is type-checked. A null Left ends here too, and Right is cast unchecked,
			// so it must also be an OutlineContainer.
			if (!(info.Left is OutlineContainer))
			{
				return;
			}

			switch (info.Direction)
			{
			// No swipe in progress: both outlines start their own animation together.
			case TransitionDirection.IDLE:
				// Animate all views at the same time
				if (info.Left != null)
				{
					((OutlineContainer)info.Left).Start();
				}

				if (info.Right != null)
				{
					((OutlineContainer)info.Right).Start();
				}
				break;
            
   			// While swiping, outlines are held fully visible rather than animated.
   			default:
				if (info.Left != null)
				{
					AnimationUtilities.ApplyHardwareAcceleration(info.Left);
					((OutlineContainer)info.Left).OutlineAlpha = 1.0f;
				}

				if (info.Right != null)
				{
					AnimationUtilities.ApplyHardwareAcceleration(info.Right);
					((OutlineContainer)info.Right).OutlineAlpha = 1.0f;
				}
				break;
			}
		}
		#endregion
	}
}
