using System;
using Android.Content;
using Android.OS;

namespace Pelvedor
{
	/// <summary>
	/// AppHost is what screens of an older framework version call the runtime on Android: its app-wide
	/// state is <see cref="Runtime.ApplicationInstance"/>, its saved state is kept by <see cref="Runtime"/>,
	/// its intents are made by <see cref="UIManager"/> and its work on the main thread goes through <see cref="UIManager.Execute(Action)"/>.
	/// </summary>
	internal static class AppHost
	{
		/// <summary>The app-wide state: the current activity and the image cache.</summary>
		internal static Application Current
		{
			get { return Runtime.ApplicationInstance; }
		}

		internal static void SaveInstanceState(Bundle outState)
		{
			Runtime.SaveInstanceState(outState);
		}

		internal static bool RestoreInstanceState(Bundle savedInstanceState)
		{
			return Runtime.RestoreInstanceState(savedInstanceState);
		}

		/// <summary>The intent that opens the screen of the given item.</summary>
		internal static Intent CreateItemIntent(Context context, ApplicationItem item)
		{
			return UIManager.CreateIntent(context, item);
		}

		internal static void RunOnUiThread(Action action)
		{
			UIManager.Execute(action);
		}

		internal static void RunOnMainThread(Action action)
		{
			UIManager.Execute(action);
		}
	}
}
