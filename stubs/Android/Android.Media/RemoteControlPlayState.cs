// Stand-in for Mono.Android's Android.Media.RemoteControlPlayState.
namespace Android.Media
{
	public enum RemoteControlPlayState
	{
		Stopped = 1,
		Paused = 2,
		Playing = 3,
		Buffering = 8,
		Error = 9,
	}
}
