/*
 * Hosts a sliding menu. Its content can be set from a view, with or without layout params, or from
 * an int. The menu can be shown, hidden or toggled, and can show or hide progress.
 */
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Pelvedor;

namespace A
{
	internal interface ISlidingMenuHost
	{
		void SetMenuContent(View menuFragment, ViewGroup.LayoutParams thisParams);
		void SetMenuContent(View menuFragment);
		void SetMenuContent(int menuFragment);
		
		SlidingMenu CurrentMenu();
		void ShowMenu();
		void HideMenu();
		void ToggleMenu();
		void ShowMenuProgress();
		void HideMenuProgress(bool provideAsync);
	}
}
