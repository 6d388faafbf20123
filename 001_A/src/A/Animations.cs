/*
 * Builds the animators for page transitions and an animator subclass that registers them as
 * forward and backward pairs. MQQ holds four animators: forward in, forward out, backward in and
 * backward out. Its Configure methods give each the same property, a float range, the shared
 * Duration and an interpolator, and they delay the incoming halves by one full Duration. LQQ takes
 * such a set, wraps each direction's in/out pair in an MY and registers it through PQ. When its
 * target is a WY fragment whose view doesn't exist yet, LQQ holds back its base LQ work until that
 * fragment raises NQ.
 */
namespace A
{
    using Com.NineOldAndroids.Animations;

    using Pelvedor;

    using Android.Views.Animations;

    using Android.Runtime;

    using Android.Support.V4.App;

    using System;

    internal sealed partial class MQQ : BQQ
    {
        /// <summary>
        /// Length of each animation phase in milliseconds; the incoming animators also use it as
        /// their start delay.
        /// </summary>
        private int duration;

        private Animator forwardIn;
        private Animator forwardOut;

        private Animator backwardIn;
        private Animator backwardOut;

        /// <summary>
        /// With the default 250, an outgoing animator runs from 0 to 250 ms and the matching
        /// incoming one from 250 to 500 ms, so a full transition takes twice the duration.
        /// </summary>
        internal MQQ(int duration = 250)
        {
            Duration = duration;
            W();
        }

        public int Duration
        {
            get
            {
                return duration;
            }
            private set
            {
                duration = value;
            }
        }

        public Animator ForwardIn
        {
            get
            {
                return forwardIn;
            }
            private set
            {
                forwardIn = value;
            }
        }

        public Animator ForwardOut
        {
            get
            {
                return forwardOut;
            }
            private set
            {
                forwardOut = value;
            }
        }

        public Animator BackwardIn
        {
            get
            {
                return backwardIn;
            }
            private set
            {
                backwardIn = value;
            }
        }

        public Animator BackwardOut
        {
            get
            {
                return backwardOut;
            }
            private set
            {
                backwardOut = value;
            }
        }

        private void ConfigureForwardIn(ObjectAnimator animator)
        {
            animator.PropertyName = MGB.Q(132663);
            // Comes in from -90 to 0 while ForwardOut leaves from 0 to 90, so both halves keep
            // turning the same way.
            animator.SetFloatValues(-90f, 0f);
            animator.SetDuration(Duration);
            // Decelerating in after the outgoing side accelerates out lets the two halves meet at
            // full speed at the switch point.
            animator.SetInterpolator(new DecelerateInterpolator());
            // Delayed by one Duration so it starts only once the undelayed outgoing animator has
            // finished.
            animator.StartDelay = Duration;
        }

        private void ConfigureForwardOut(ObjectAnimator animator)
        {
            animator.PropertyName = MGB.Q(132663);
            animator.SetFloatValues(0f, 90.0f);
            animator.SetDuration(Duration);
            animator.SetInterpolator(new AccelerateInterpolator());
        }

        private void ConfigureBackwardIn(ObjectAnimator animator)
        {
            animator.PropertyName = MGB.Q(132663);
            // The backward pair mirrors the forward one: it comes in from 90, while BackwardOut
            // leaves toward -90, so the motion runs opposite to forward navigation.
            animator.SetFloatValues(90f, 0f);
            animator.SetDuration(Duration);

            animator.SetInterpolator(new DecelerateInterpolator());
            // Same delay as ForwardIn, so the backward halves also play one after the other rather
            // than together.
            animator.StartDelay = Duration;
        }

        private void ConfigureBackwardOut(ObjectAnimator animator)
        {
            animator.PropertyName = MGB.Q(132663);
            animator.SetFloatValues(0f, -90f);
            animator.SetDuration(Duration);
            animator.SetInterpolator(new AccelerateInterpolator());
        }
    }

    internal sealed class LQQ : VW<Fragment>
    {

        internal const string ForwardAnimationKey = "forward_animation";
        internal const string BackwardAnimationKey = "backward_animation";

        internal LQQ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal LQQ()
        {
        }

        internal LQQ(BQQ animations)
        {
            SetAnimations(animations);
        }

        /// <summary>
        /// A WY fragment without a view yet has nothing to animate, so the base work waits for NQ;
        /// any other target, or a WY whose view already exists, proceeds at once.
        /// </summary>
        protected override void LQ()
        {
            switch (base.PQ)
            {
                case WY viewFragment:
                    if (viewFragment.View == null)
                    {
                        viewFragment.NQ += OnFragmentViewReady;
                    }
                    else
                    {
                        base.LQ();
                    }

                    break;
                default:
                    base.LQ();
                    break;
            }
        }

        private void OnFragmentViewReady(object sender, EventArgs e)
        {
            (sender as WY).NQ -= OnFragmentViewReady;
            // The handler is removed before the base work runs, so one subscription triggers that
            // work only once.
            base.LQ();
        }

        internal void SetAnimations(BQQ animations)
        {
            // The argument is checked before its animators are read.
            EBQ.Z<BQQ>(animations, MGB.Q(132682));

            // Each MY pairs the in and out animators of one direction, and forward and backward
            // are registered under separate keys.
            PQ(MGB.Q(132717), new MY(animations.ForwardIn, animations.ForwardOut));
            PQ(MGB.Q(132752), new MY(animations.BackwardIn, animations.BackwardOut));
        }
    }
}
