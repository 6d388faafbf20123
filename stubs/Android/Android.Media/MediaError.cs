// Stand-in for Mono.Android's Android.Media.MediaError (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Media
{
	public enum MediaError
	{
		Unknown = 1,
		ServerDied = 100,
	}
}
