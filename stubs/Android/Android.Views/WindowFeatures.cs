// Stand-in for Mono.Android's Android.Views.WindowFeatures: the optional parts of a window.
namespace Android.Views
{
	public enum WindowFeatures
	{
		NoTitle = 1,
		Progress = 2,
		ActionBar = 8,
		ActivityTransitions = 13,
	}
}
