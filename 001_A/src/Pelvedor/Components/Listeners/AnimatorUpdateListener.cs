/*
 * Forwards each ValueAnimator update to an OnUpdate event, passing the animator so handlers can
 * read its current value. The event is unwired and cleared on Dispose(true).
 */
using System;
using Android.Runtime;
using Java.Lang;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Components.Listeners
{
    class AnimatorUpdateListener : global::Java.Lang.Object, global::Com.NineOldAndroids.Animations.ValueAnimator.IAnimatorUpdateListener
    {
        public event Action<ValueAnimator> OnUpdate;

        /// <summary>
        /// Runtime constructor for an existing Java peer. OnUpdate starts with no handlers.
        /// </summary>
        public AnimatorUpdateListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

        public AnimatorUpdateListener(Action<ValueAnimator> onUpdate)
        {
            OnUpdate += onUpdate;
        }

        public void OnAnimationUpdate(ValueAnimator p0)
        {
            OnUpdate.Dispatch(p0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnUpdate.Unwire();
                OnUpdate = null;
            }
            base.Dispose(disposing);
        }
    }
}
