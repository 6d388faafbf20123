// Stand-in for Mono.Android's Android.Media.PlayState: whether an audio track plays.
namespace Android.Media
{
	public enum PlayState
	{
		Stopped = 1,
		Paused = 2,
		Playing = 3,
	}
}
