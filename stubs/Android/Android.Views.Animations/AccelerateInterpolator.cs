// Stand-in for Mono.Android's Android.Views.Animations.AccelerateInterpolator: starts slowly and speeds up.
using System;

namespace Android.Views.Animations
{
	public partial class AccelerateInterpolator : Interpolator
	{
		readonly float factor;

		public AccelerateInterpolator() : this(1f)
		{
		}

		public AccelerateInterpolator(float factor)
		{
			this.factor = factor;
		}

		public override float GetInterpolation(float input)
		{
			return factor == 1f ? input * input : (float)Math.Pow(input, 2 * factor);
		}
	}
}
