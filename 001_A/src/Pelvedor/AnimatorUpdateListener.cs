/*
 * Turns each frame callback from a NineOldAndroids ValueAnimator into the managed Update event and
 * passes the animator along to the handlers.
 */
using System;
using A;
using Android.Runtime;
using Com.NineOldAndroids.Animations;

namespace Pelvedor
{
    internal sealed class AnimatorUpdateListener : Java.Lang.Object, ValueAnimator.IAnimatorUpdateListener
    {
        public event Action<ValueAnimator> Update;

        public AnimatorUpdateListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AnimatorUpdateListener(Action<ValueAnimator> onUpdate)
        {
            Update += onUpdate;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // Both the event delegate and the animator that fired are handed to WG.N.
            WG.N<ValueAnimator>(Update, animation);
        }

        protected override void Dispose(bool disposing)
        {
            // On an explicit dispose the delegate is passed to NDL.J before the event is cleared.
            if (disposing)
            {
                NDL.J(Update);
                Update = null;
            }

            base.Dispose(disposing);
        }
    }
}
