using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UIManager under the names that copies of the framework in this folder give its members:
	/// IL with an action runs it on the main thread (Execute: inline when on it, as the framework's own copies
	/// of these screens call it), agy creates the screen fragment of an item
	/// (CreateForm), H is the event raised when navigation gestures are switched on or off
	/// (OnNavigationGesturesChanged).
	/// </summary>
	internal static class BX
	{
		internal static void IL(Action action)
		{
			UIManager.Execute(action);
		}

		internal static global::Android.Support.V4.App.Fragment agy(ApplicationItem item)
		{
			return UIManager.CreateForm(item);
		}

		internal static event Action<bool> H
		{
			add { UIManager.OnNavigationGesturesChanged += value; }
			remove { UIManager.OnNavigationGesturesChanged -= value; }
		}
	}
}
