// Stand-in for Mono.Android's Android.Media.AudioContentType: what kind of sound a stream carries.
namespace Android.Media
{
	public enum AudioContentType
	{
		Unknown = 0,
		Speech = 1,
		Music = 2,
	}
}
