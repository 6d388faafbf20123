/*
 * Implements View.IOnTouchListener by forwarding each touch to the Handler delegate through WG.Q
 * and returning that bool to Android as the OnTouch result.
 */
using System;
using A;
using Android.Runtime;
using Android.Views;

namespace Pelvedor
{
    internal sealed class TouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// A public field, so the handler can be replaced after construction.
        /// </summary>
        public Func<View, MotionEvent, bool> Handler;

        public TouchListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TouchListener(Func<View, MotionEvent, bool> handler)
        {
            Handler = handler;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return WG.Q(Handler, v, e);
        }
    }
}
