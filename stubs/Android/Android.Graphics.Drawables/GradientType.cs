// Stand-in for Mono.Android's Android.Graphics.Drawables.GradientType: how a GradientDrawable's colours run.
namespace Android.Graphics.Drawables
{
	public enum GradientType
	{
		LinearGradient = 0,
		RadialGradient = 1,
		SweepGradient = 2,
	}
}
