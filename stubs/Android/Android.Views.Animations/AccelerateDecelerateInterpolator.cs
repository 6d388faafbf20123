// Stand-in for Mono.Android's Android.Views.Animations.AccelerateDecelerateInterpolator: slow, fast, slow.
using System;

namespace Android.Views.Animations
{
	public partial class AccelerateDecelerateInterpolator : Interpolator
	{
		public override float GetInterpolation(float input)
		{
			return (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
		}
	}
}
