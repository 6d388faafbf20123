/*
 * Declares a sliding menu host. It sets the behind view from a view or a layout id, and it toggles
 * or shows the menu, the content or the secondary menu.
 */
using Android.Views;
using Pelvedor;

namespace A
{
	internal interface ISlidingMenuHost
	{
		void SetBehindContentView(View view, ViewGroup.LayoutParams layoutParams);

		void SetBehindContentView(View view);

		void SetBehindContentView(int layoutResId);

		SlidingMenu GetSlidingMenu();

		void Toggle();

		void ShowMenu();

		void ShowContent();

		void ShowSecondaryMenu();

		void SetSlidingActionBarEnabled(bool enabled);
	}
}
