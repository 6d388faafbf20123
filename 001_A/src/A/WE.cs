using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The screen helpers of <see cref="UIManager"/> under the names that copies of the framework in this
	/// folder call them by: HU runs an action on the UI thread (Execute), XU with an item opens its screen
	/// (StartActivity), vt goes to the item of a server id (NavigateTo).
	/// </summary>
	internal static class WE
	{
		internal static void HU(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void XU(ApplicationItem item, global::Android.Content.Context context, Action<WidgetBase> onWidgetWired)
		{
			UIManager.StartActivity(item, context, onWidgetWired);
		}

		internal static void vt(string destination)
		{
			UIManager.NavigateTo(destination);
		}
	}
}
