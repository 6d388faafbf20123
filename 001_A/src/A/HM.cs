using System;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that copies of the framework in this folder call it by. Files whose
	/// hidden strings are HRV's: RE runs an action on the UI thread (Execute), navigates to an item id (NavigateTo) or
	/// checks the thread (CheckRunningOnUI); DE Display; QE makes an item's intent (CreateIntent), runs on the UI
	/// thread as a task (RunOnUiThreadAsync), posts with a delay (PostDelayed) or goes back (Back); ahc NavigateTo.
	/// Files whose hidden strings are XVA's: N Execute, jfc PreInitializeWidget, jfh NavigateTo, G StartActivity.
	/// </summary>
	internal static class HM
	{
		internal static void RE(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void RE(Guid destination, bool force, bool forceAndRebuild)
		{
			UIManager.NavigateTo(destination, force, forceAndRebuild);
		}

		internal static void RE(bool allow)
		{
			UIManager.CheckRunningOnUI(allow);
		}

		internal static void DE(ApplicationItem item, bool animated, bool force)
		{
			UIManager.Display(item, animated, force);
		}

		internal static global::Android.Content.Intent QE(global::Android.Content.Context context, ApplicationItem item)
		{
			return UIManager.CreateIntent(context, item);
		}

		internal static Task QE(Action action)
		{
			return UIManager.RunOnUiThreadAsync(action);
		}

		internal static void QE(Action action, long delayMillis)
		{
			UIManager.PostDelayed(action, delayMillis);
		}

		internal static void QE(ApplicationItem item, global::Android.App.Activity activity, bool forceNavigation)
		{
			UIManager.Back(item, activity, forceNavigation);
		}

		internal static void ahc(string destination)
		{
			UIManager.NavigateTo(destination);
		}

		internal static void N(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void N(Action action, object context)
		{
			UIManager.Execute(action, context);
		}

		internal static ApplicationItem jfc(ApplicationItem item)
		{
			return UIManager.PreInitializeWidget(item);
		}

		internal static void jfh(string destination)
		{
			UIManager.NavigateTo(destination);
		}

		internal static void G(ApplicationItem item, Action<WidgetBase> onWidgetWired)
		{
			UIManager.StartActivity(item, onWidgetWired);
		}
	}
}
