// Stand-in for Mono.Android's Android.Views.Animations.DecelerateInterpolator: starts fast and slows down.
using System;

namespace Android.Views.Animations
{
	public partial class DecelerateInterpolator : Interpolator
	{
		readonly float factor;

		public DecelerateInterpolator() : this(1f)
		{
		}

		public DecelerateInterpolator(float factor)
		{
			this.factor = factor;
		}

		public override float GetInterpolation(float input)
		{
			return factor == 1f ? 1f - (1f - input) * (1f - input) : (float)(1f - Math.Pow(1f - input, 2 * factor));
		}
	}
}
