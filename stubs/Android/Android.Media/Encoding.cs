// Stand-in for Mono.Android's Android.Media.Encoding: the sample format of audio data.
namespace Android.Media
{
	public enum Encoding
	{
		Pcm16bit = 2,
	}
}
