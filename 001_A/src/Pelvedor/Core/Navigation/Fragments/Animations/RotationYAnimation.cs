/*
 * Builds a card-flip transition from four ObjectAnimators on the rotationY property; no target is
 * set here. Going forward, the old view turns 0→90 degrees while speeding up. The new view then
 * turns -90→0 degrees while slowing down, with a start delay of Duration so it begins once the old
 * view is edge-on. Backward mirrors the angles, so the default 250 ms gives a 500 ms transition.
 */
using Android.Views.Animations;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Core.Navigation.Fragments.Animations
{
    internal class RotationYAnimation: IFragmentAnimation
    {
		public int Duration { get; private set; }
        public Animator ForwardIn { get; private set; }
		public Animator ForwardOut { get; private set; }
		public Animator BackwardIn { get; private set; }
		public Animator BackwardOut { get; private set; }

        internal RotationYAnimation(int duration = 250)
		{
			Duration = duration;
            Initialize();
		}

        private void Initialize()
        {
            ForwardIn = new ObjectAnimator().With((ObjectAnimator a) =>
            {
                a.PropertyName = "rotationY";
                a.SetFloatValues(-90f, 0f);
                a.SetDuration(Duration);
                a.SetInterpolator(new DecelerateInterpolator());
                // The delay equals ForwardOut's duration, so the two halves play one after the
                // other and never overlap.
                a.StartDelay = Duration;
            });

            ForwardOut = new ObjectAnimator().With((ObjectAnimator a) =>
            {
                a.PropertyName = "rotationY";
                a.SetFloatValues(0f, 90f);
                a.SetDuration(Duration);
                a.SetInterpolator(new AccelerateInterpolator());
            });

            BackwardIn = new ObjectAnimator().With((ObjectAnimator a) =>
            {
                a.PropertyName = "rotationY";
                // Starts from +90, the opposite side to ForwardIn's -90, so going back turns the
                // other way.
                a.SetFloatValues(90f, 0f);
                a.SetDuration(Duration);
                a.SetInterpolator(new DecelerateInterpolator());
                a.StartDelay = Duration;
            });

            BackwardOut = new ObjectAnimator().With((ObjectAnimator a) =>
            {
                a.PropertyName = "rotationY";
                a.SetFloatValues(0f, -90f);
                a.SetDuration(Duration);
                a.SetInterpolator(new AccelerateInterpolator());
            });
        }
	}
}
