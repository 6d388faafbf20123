// Stand-in for Mono.Android's Android.Views.Animations.AlphaAnimation: fades a view from one alpha to another.
namespace Android.Views.Animations
{
	public partial class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha)
		{
			FromAlpha = fromAlpha;
			ToAlpha = toAlpha;
		}

		public float FromAlpha { get; private set; }

		public float ToAlpha { get; private set; }
	}
}
