// Stand-in for Mono.Android's Android.Views.Animations.Interpolator: the base of the platform's interpolators.
namespace Android.Views.Animations
{
	public abstract partial class Interpolator : Java.Lang.Object, IInterpolator
	{
		public abstract float GetInterpolation(float input);
	}
}
