// Stand-in for Mono.Android's Android.App.Activity, options menu: InvalidateOptionsMenu builds the menu again through
// OnCreateOptionsMenu, as the device does when the action bar is redrawn; items without a listener of their own go to
// OnOptionsItemSelected.
using Android.Views;

namespace Android.App
{
	public partial class Activity
	{
		// The menu from the last OnCreateOptionsMenu (the action bar's items), for the host to show and tap.
		public IMenu OptionsMenu { get; private set; }

		public virtual void InvalidateOptionsMenu()
		{
			var menu = new MenuBuilder { ItemSelected = OnOptionsItemSelected };
			OptionsMenu = OnCreateOptionsMenu(menu) ? menu : null;
		}
	}
}
