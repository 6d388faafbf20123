// Stand-in for Mono.Android's Android.Content.Res.Orientation: how the screen is turned.
namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}
}
