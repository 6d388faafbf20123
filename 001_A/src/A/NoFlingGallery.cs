/*
 * A Gallery whose OnFling override always returns false without calling the base, so flings get no
 * momentum scrolling while other touch handling stays with Gallery.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace A
{
    internal sealed class NoFlingGallery : Gallery
    {
        public NoFlingGallery(Context context) : base(context)
        {
        }

        public NoFlingGallery(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }
    }
}
