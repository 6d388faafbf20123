/*
 * Adapts the Java animator listener interface to C# delegates: each of the four animator callbacks
 * passes its animator to the matching Action field, and does nothing if that field is null. The
 * fields are public, so handlers can be swapped after construction.
 */
using System;
using Com.NineOldAndroids.Animations;
using Animator = Com.NineOldAndroids.Animations.Animator;

namespace Pelvedor.Helpers.Animation
{
    class AnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        public Action<Animator> OnEnd;
        public Action<Animator> OnStart;
        public Action<Animator> OnRepeat;
        public Action<Animator> OnCancel;

        /// <summary>
        /// Used when the runtime wraps an existing Java object; every delegate stays null, so each
        /// callback does nothing until one is assigned.
        /// </summary>
        internal AnimationListener(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }

        internal AnimationListener(Action<Animator> onEnd = null, Action<Animator> onStart = null, Action<Animator> onRepeat = null, Action<Animator> onCancel = null)
        {
            OnEnd = onEnd;
            OnStart = onStart;
            OnRepeat = onRepeat;
            OnCancel = onCancel;
        }

        public void OnAnimationEnd(Animator p0)
        {
            OnEnd?.Invoke(p0);
        }

        public void OnAnimationStart(Animator p0)
        {
            OnStart?.Invoke(p0);
        }

        public void OnAnimationRepeat(Animator p0)
        {
            OnRepeat?.Invoke(p0);
        }

        public void OnAnimationCancel(Animator p0)
        {
            OnCancel?.Invoke(p0);
        }
    }
}
