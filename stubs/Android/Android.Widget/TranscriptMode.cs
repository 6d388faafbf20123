// Stand-in for Mono.Android's Android.Widget.TranscriptMode: whether a list scrolls to new items.
namespace Android.Widget
{
	public enum TranscriptMode
	{
		Disabled = 0,
		Normal = 1,
	}
}
