// Stand-in for Mono.Android's Android.Views.ViewStates: whether a view shows, hides or takes no room.
namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}
}
