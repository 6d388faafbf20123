/*
 * Adapts the animation library's animator callbacks to four C# events, one per callback, so
 * handlers can be passed as optional constructor delegates. Dispose(true) unwires and nulls every
 * event, dropping the handlers before the Java peer is released.
 */
using System;
using Com.NineOldAndroids.Animations;
using Android.Runtime;
using Java.Lang;

namespace Pelvedor.Components.Listeners
{
    class AnimatorListener : global::Java.Lang.Object, global::Com.NineOldAndroids.Animations.Animator.IAnimatorListener
    {
        public event Action OnStart;
        public event Action OnCancel;
        public event Action OnEnd;
        public event Action OnRepeat;

        /// <summary>
        /// Used by the runtime to wrap an existing Java instance. No handlers are attached.
        /// </summary>
        public AnimatorListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public AnimatorListener(Action onEnd = null, Action onStart = null, Action OnCancel = null, Action onRepeat = null)
        {
            OnStart += onStart;
            OnEnd += onEnd;
            // The cancel parameter is named OnCancel and shadows the event, so the event must be
            // written as this.OnCancel here.
            this.OnCancel += OnCancel;
            OnRepeat += onRepeat;
        }

        public void OnAnimationCancel(global::Com.NineOldAndroids.Animations.Animator p0)
        {
            OnCancel.Dispatch();
        }

        public void OnAnimationEnd(global::Com.NineOldAndroids.Animations.Animator p0)
        {
            OnEnd.Dispatch();
        }

        public void OnAnimationRepeat(global::Com.NineOldAndroids.Animations.Animator p0)
        {
            OnRepeat.Dispatch();
        }

        public void OnAnimationStart(global::Com.NineOldAndroids.Animations.Animator p0)
        {
            OnStart.Dispatch();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnStart.Unwire();
                OnCancel.Unwire();
                OnEnd.Unwire();
                OnRepeat.Unwire();

                OnStart = null;
                OnCancel = null;
                OnEnd = null;
                OnRepeat = null;
            }
            base.Dispose(disposing);
        }
    }
}
