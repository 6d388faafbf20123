// Stand-in for Mono.Android's Android.Media.MediaExtractorSeekTo: which sample a seek lands on.
namespace Android.Media
{
	public enum MediaExtractorSeekTo
	{
		PreviousSync = 0,
		NextSync = 1,
		ClosestSync = 2,
	}
}
