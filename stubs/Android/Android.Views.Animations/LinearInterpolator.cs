// Stand-in for Mono.Android's Android.Views.Animations.LinearInterpolator: a constant rate.
namespace Android.Views.Animations
{
	public partial class LinearInterpolator : Interpolator
	{
		public override float GetInterpolation(float input)
		{
			return input;
		}
	}
}
