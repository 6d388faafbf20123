using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that other copies in this folder (ImageMenuFragment, SendCodeView,
	/// ATWidgetHost, PagerAdapter, ApplicationItemMemberAdapter) call it by, as <see cref="BX"/> and <see cref="HM"/>
	/// do for theirs: BI runs an action on the main thread (Execute, as KLL's BX.IL for the same header handler), PI
	/// with an action posts it (Post, as FragmentAdapter.SetData for PagerAdapter's UpdateElements), PI with an item
	/// gives the screen type of the item (GetWidgetType).
	/// </summary>
	internal static class SF
	{
		internal static void BI(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void PI(Action action)
		{
			UIManager.Post(action);
		}

		internal static Type PI(ref ApplicationItem item, bool checkNavigatable, bool preInitialize)
		{
			return UIManager.GetWidgetType(ref item, checkNavigatable, preInitialize);
		}
	}
}
