// Stand-in for Mono.Android's Android.Media.ChannelOut: the channels of audio output.
namespace Android.Media
{
	public enum ChannelOut
	{
		Mono = 4,
		Stereo = 12,
	}
}
