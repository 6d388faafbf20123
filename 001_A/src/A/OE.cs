using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are IPC's): C runs an action on the UI thread (Execute), pops an item (Pop) or checks the
	/// thread (CheckRunningOnUI); D posts (Post), starts an intent, finds a screen (GetReference) or goes back (Back);
	/// R HideKeyboard, Z Display, jfg NavigateTo, jfd CreateForm, jfm UnparkWebView; b_, c_, d_ the FullScreen,
	/// AllowRotation and NavigationGesturesEnabled flags.
	/// </summary>
	internal static class OE
	{
		internal static bool b_
		{
			get { return UIManager.FullScreen; }
			set { UIManager.FullScreen = value; }
		}

		internal static bool c_
		{
			get { return UIManager.AllowRotation; }
			set { UIManager.AllowRotation = value; }
		}

		internal static bool d_
		{
			get { return UIManager.NavigationGesturesEnabled; }
			set { UIManager.NavigationGesturesEnabled = value; }
		}

		internal static void C(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void C(Action action, object context)
		{
			UIManager.Execute(action, context);
		}

		internal static void C(ApplicationItem child)
		{
			UIManager.Pop(child);
		}

		internal static void C(bool allow)
		{
			UIManager.CheckRunningOnUI(allow);
		}

		internal static void D(Action action)
		{
			UIManager.Post(action);
		}

		internal static void D(global::Android.Content.Intent intent, global::Android.Content.Context context)
		{
			UIManager.StartActivity(intent, context);
		}

		internal static T D<T>(string id) where T : new()
		{
			return UIManager.GetReference<T>(id);
		}

		internal static void D(ApplicationItem item, global::Android.App.Activity activity, bool forceNavigation)
		{
			UIManager.Back(item, activity, forceNavigation);
		}

		internal static void R()
		{
			UIManager.HideKeyboard();
		}

		internal static void Z(ApplicationItem item, bool animated, bool force)
		{
			UIManager.Display(item, animated, force);
		}

		internal static void jfg(string destination)
		{
			UIManager.NavigateTo(destination);
		}

		internal static global::Android.Support.V4.App.Fragment jfd(ApplicationItem item)
		{
			return UIManager.CreateForm(item);
		}

		internal static object jfm(WidgetBase controller)
		{
			return UIManager.UnparkWebView(controller);
		}
	}
}
