// Stand-in for the support library's Android.Support.V4.View.MenuItemCompat: menu item helpers that older Android
// versions lacked; here each hands on to the menu item itself.
using Android.Views;

namespace Android.Support.V4.View
{
	public partial class MenuItemCompat : Java.Lang.Object
	{
		public static IMenuItem SetActionProvider(IMenuItem item, ActionProvider provider)
		{
			return item.SetActionProvider(provider);
		}
	}
}
