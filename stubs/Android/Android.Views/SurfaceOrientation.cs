// Stand-in for Mono.Android's Android.Views.SurfaceOrientation: how far the screen is turned.
namespace Android.Views
{
	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3,
	}
}
