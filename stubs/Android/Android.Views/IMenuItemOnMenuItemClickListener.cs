// Stand-in for Mono.Android's Android.Views.IMenuItemOnMenuItemClickListener: told when a menu item is chosen.
using Android.Runtime;

namespace Android.Views
{
	public partial interface IMenuItemOnMenuItemClickListener : IJavaObject
	{
		bool OnMenuItemClick(IMenuItem item);
	}
}
