// Stand-in for Mono.Android's Android.Views.ScrollbarStyles: where scroll bars are drawn.
namespace Android.Views
{
	public enum ScrollbarStyles
	{
		InsideOverlay = 0,
	}
}
