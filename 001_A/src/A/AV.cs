using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that other copies (the framework's Widgets/Views/DataListView,
	/// LocationMapViewHandler, EditCartItemFragment, OrderDetailsFragment, TPE) call it by, as <see cref="OG"/> and
	/// <see cref="BX"/> do for theirs. The twins say which: DataListView against Widgets/DLController (GE runs an action on
	/// the main thread, with the screen as its context when given; vs pre-initializes an item; JE opens an item and hands
	/// its screen to a callback once wired), EditCartItemFragment against Widgets/CHODetailsController (vx navigates to an
	/// item id); O is the back-pressed handlers, as BX.N.
	/// </summary>
	internal static class AV
	{
		internal static void GE(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void GE(Action action, object context)
		{
			UIManager.Execute(action, context);
		}

		internal static ApplicationItem vs(ApplicationItem item)
		{
			return UIManager.PreInitializeWidget(item);
		}

		internal static void JE(ApplicationItem item, Action<WidgetBase> onWidgetWired)
		{
			UIManager.StartActivity(item, onWidgetWired);
		}

		internal static void vx(string destination)
		{
			UIManager.NavigateTo(destination);
		}

		internal static event Func<bool> O
		{
			add { UIManager.OnBackPressedAction += value; }
			remove { UIManager.OnBackPressedAction -= value; }
		}
	}
}
