// Stand-in for Mono.Android's Android.Views.Animations.IInterpolator: the rate of change of an animation.
using Android.Animation;

namespace Android.Views.Animations
{
	public partial interface IInterpolator : ITimeInterpolator
	{
	}
}
