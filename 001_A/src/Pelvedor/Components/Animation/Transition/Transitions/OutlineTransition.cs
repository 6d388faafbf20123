/*
 * Drives the outline of OutlineContainer pages. While the pager is scrolling it forces the outline
 * fully opaque, and once the direction is None it calls Start on each page.
 */
using Pelvedor.Components.Views;
using Java.Lang;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	class OutlineTransition : ITransition
	{
		public void Animate (TransitionInfo info)
		{
			// A null Left also returns here, because null is not an OutlineContainer.
			if (!(info.Left is OutlineContainer))
				return;

			if(info.Direction !=  TransitionDirection.None)
			{
				if (info.Left != null) 
				{
					TransitionUtils.ManageLayer (info.Left);
					((OutlineContainer)info.Left).OutlineAlpha = 1f;
				}

				if (info.Right != null) 
				{
					TransitionUtils.ManageLayer (info.Right);
					((OutlineContainer)info.Right).OutlineAlpha = 1f;
				}
			}
			else
			{
				if (info.Left != null) 
				{
					((OutlineContainer)info.Left).Start ();
				}
				
				if (info.Right != null) 
				{
					((OutlineContainer)info.Right).Start ();
				}
			}
		}
	}
}
