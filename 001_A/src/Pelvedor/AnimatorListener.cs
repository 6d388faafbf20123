/*
 * Adapts the NineOldAndroids Animator.IAnimatorListener callbacks into four C# events: start, end,
 * cancel and repeat. Each Java callback ignores its Animator argument and hands the matching event
 * delegate to SystemExtensions.Dispatch. The second constructor subscribes whichever delegates are
 * supplied, and Dispose detaches them all.
 */
using System;
using A;
using Android.Runtime;
using Com.NineOldAndroids.Animations;

namespace Pelvedor
{
    internal sealed class AnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        public event Action Start;
        public event Action Cancel;
        public event Action End;
        public event Action Repeat;

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java instance; no
        /// events are attached.
        /// </summary>
        public AnimatorListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// onEnd comes first, so a caller who only needs completion can pass one delegate; a null
        /// argument changes nothing, since adding null to an event is a no-op.
        /// </summary>
        public AnimatorListener(Action onEnd = null, Action onStart = null, Action onCancel = null, Action onRepeat = null)
        {
            Start += onStart;
            End += onEnd;
            Cancel += onCancel;
            Repeat += onRepeat;
        }

        public void OnAnimationCancel(Animator animation)
        {
            SystemExtensions.Dispatch(Cancel);
        }

        public void OnAnimationEnd(Animator animation)
        {
            SystemExtensions.Dispatch(End);
        }

        public void OnAnimationRepeat(Animator animation)
        {
            SystemExtensions.Dispatch(Repeat);
        }

        public void OnAnimationStart(Animator animation)
        {
            SystemExtensions.Dispatch(Start);
        }

        protected override void Dispose(bool disposing)
        {
            // Only on an explicit dispose are the four delegates passed to NDL.J and then set to
            // null.
            if (disposing)
            {
                NDL.J(Start);
                NDL.J(Cancel);
                NDL.J(End);
                NDL.J(Repeat);
                Start = null;
                Cancel = null;
                End = null;
                Repeat = null;
            }

            base.Dispose(disposing);
        }
    }
}
