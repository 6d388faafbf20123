// Stand-in for Mono.Android's Android.Provider.ThumbnailKind: the size of a media store thumbnail.
namespace Android.Provider
{
	public enum ThumbnailKind
	{
		MiniKind = 1,
		FullScreenKind = 2,
		MicroKind = 3,
	}
}
