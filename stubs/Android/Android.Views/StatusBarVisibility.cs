// Stand-in for Mono.Android's Android.Views.StatusBarVisibility: whether the status bar shows.
namespace Android.Views
{
	public enum StatusBarVisibility
	{
		Visible = 0,
		Hidden = 1,
	}
}
