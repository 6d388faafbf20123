// Stand-in for Mono.Android's Android.Views.WindowManagerTypes: the kinds of window.
namespace Android.Views
{
	public enum WindowManagerTypes
	{
		Application = 2,
		ApplicationPanel = 1000,
		SearchBar = 2001,
		Phone = 2002,
		Toast = 2005,
	}
}
