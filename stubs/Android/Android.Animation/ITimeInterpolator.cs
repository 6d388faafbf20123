// Stand-in for Mono.Android's Android.Animation.ITimeInterpolator: maps the elapsed part of an animation to the
// part of its change.
using Android.Runtime;

namespace Android.Animation
{
	public partial interface ITimeInterpolator : IJavaObject
	{
		float GetInterpolation(float input);
	}
}
