// Stand-in for Mono.Android's Android.Views.WindowManagerTypes: the kinds of window.
namespace Android.Views
{
	public enum WindowManagerTypes
	{
		BaseApplication = 1,
		Application = 2,
		ApplicationStarting = 3,
		ApplicationPanel = 1000,
		ApplicationMedia = 1001,
		ApplicationSubPanel = 1002,
		ApplicationAttachedDialog = 1003,
		StatusBar = 2000,
		SearchBar = 2001,
		Phone = 2002,
		SystemAlert = 2003,
		Toast = 2005,
		SystemOverlay = 2006,
		PriorityPhone = 2007,
		SystemDialog = 2008,
		SystemError = 2010,
		InputMethod = 2011,
		ApplicationOverlay = 2038,
	}
}
