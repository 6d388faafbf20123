using System;

namespace Pelvedor
{
	/// <summary>
	/// Runs actions on the UI (main looper) thread, through UIManager's handler on the main looper.
	/// Run, Execute and SwitchToViewThread run the action at once when the caller is already on
	/// the UI thread and queue it otherwise; Post and BeginInvoke always queue it, so it runs after
	/// the caller's current work.
	/// </summary>
	internal static class MainThread
	{
		internal static void Run(Action action)
		{
			if (action == null)
				return;
			if (UIManager.IsMainThread())
				action();
			else
				UIManager.Post(action);
		}

		internal static void Execute(Action action)
		{
			Run(action);
		}

		internal static void Invoke(Action action)
		{
			Run(action);
		}

		internal static void SwitchToViewThread(Action action)
		{
			Run(action);
		}

		internal static void Post(Action action)
		{
			if (action != null)
				UIManager.Post(action);
		}

		internal static void BeginInvoke(Action action)
		{
			Post(action);
		}
	}
}
