// Stand-in for Mono.Android's Android.Widget.ScrollState: whether a list scrolls and how.
namespace Android.Widget
{
	public enum ScrollState
	{
		Idle = 0,
		TouchScroll = 1,
		Fling = 2,
	}
}
