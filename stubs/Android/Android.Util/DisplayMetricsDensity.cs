// Stand-in for Mono.Android's Android.Util.DisplayMetricsDensity: the densities of screens, in dots per inch.
namespace Android.Util
{
	public enum DisplayMetricsDensity
	{
		Low = 120,
		Medium = 160,
		Default = 160,
		Tv = 213,
		High = 240,
		Xhigh = 320,
	}
}
