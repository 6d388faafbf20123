// Stand-in for Mono.Android's Android.Views.WindowFeatures: the optional parts of a window.
namespace Android.Views
{
	public enum WindowFeatures
	{
		OptionsPanel = 0,
		NoTitle = 1,
		Progress = 2,
		LeftIcon = 3,
		RightIcon = 4,
		IndeterminateProgress = 5,
		ContextMenu = 6,
		CustomTitle = 7,
		ActionBar = 8,
		ActionBarOverlay = 9,
		ActionModeOverlay = 10,
		SwipeToDismiss = 11,
		ContentTransitions = 12,
		ActivityTransitions = 13,
	}
}
