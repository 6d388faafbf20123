// Stand-in for Mono.Android's Android.Media.Stream: an audio stream type.
namespace Android.Media
{
	public enum Stream
	{
		Music = 3,
	}
}
