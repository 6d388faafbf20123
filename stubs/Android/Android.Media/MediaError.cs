// Stand-in for Mono.Android's Android.Media.MediaError: why playback failed.
namespace Android.Media
{
	public enum MediaError
	{
		Unknown = 1,
		ServerDied = 100,
		NotValidForProgressivePlayback = 200,
	}
}
