// Stand-in for Mono.Android's Android.Media.AudioFocusRequest: the answer to a request for audio focus.
namespace Android.Media
{
	public enum AudioFocusRequest
	{
		Failed = 0,
		Granted = 1,
	}
}
