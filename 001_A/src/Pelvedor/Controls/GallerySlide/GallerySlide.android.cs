using System.Timers;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Controls.GallerySlide;

/// <summary>
/// Any nested touch events that are not set to cancel Gallery.onFling() 
/// will cause Gallery.onfling() fail (as it not longer receives ACTION_MOVE) 
/// So we have to overwrite that fuction
/// </summary>
internal class GallerySlide : Gallery
{

	public GallerySlide(Context context) : base(context)
	{

	}

	public GallerySlide(Context ctx, IAttributeSet attrs) : base(ctx, attrs)
	{

	}

	/// <summary>
	/// Returning false turns fling scrolling off for this gallery.
	/// </summary>
	public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
	{

		//Just prevent the default gallery behavior from fling.
		return false;
	}

}
