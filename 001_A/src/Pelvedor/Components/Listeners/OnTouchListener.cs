/*
 * Routes Android touch callbacks to a replaceable delegate field.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace Pelvedor.Components.Listeners
{
    class OnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public Func<View, MotionEvent, bool> Touch;

        public OnTouchListener(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { }

        public OnTouchListener(Func<View, MotionEvent, bool> touch)
        {
            Touch = touch;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // The result goes back to Android, where true marks the touch event as consumed.
            return Touch.Dispatch(v, e);
        }
    }
}
