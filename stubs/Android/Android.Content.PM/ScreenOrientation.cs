// Stand-in for Mono.Android's Android.Content.PM.ScreenOrientation: the orientation an activity asks for.
namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
	}
}
