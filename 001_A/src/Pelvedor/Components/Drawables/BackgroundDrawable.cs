using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Pelvedor.Components.Drawables
{
	/// <summary>
	/// Layered background that never adds padding to its view.
	/// </summary>
	internal class BackgroundDrawable : LayerDrawable
	{
		internal BackgroundDrawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{ 
		}

		internal BackgroundDrawable(Drawable[] layers) : base(layers)
		{ 
		}

		public override bool GetPadding(Rect padding)
		{
			// Return false to signal the view has no actual padding - don't use the drawing as padding, no matter what
			padding.Set(0, 0, 0, 0);
			return false;
		}
	}
}
