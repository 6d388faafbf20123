// Stand-in for Mono.Android's Android.Media.AudioTrackMode: how an audio track gets its data.
namespace Android.Media
{
	public enum AudioTrackMode
	{
		Static = 0,
		Stream = 1,
	}
}
