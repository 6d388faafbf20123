using System;
using Android.App;

namespace Pelvedor
{
	/// <summary>
	/// Whether the app is in front, as its screens report it: each screen says Wakeup when it resumes
	/// and Sleep when it pauses, so the app is in front while more screens woke than slept.
	/// OnActivity is raised when the app comes to the front or goes to the back and when another
	/// screen becomes the current one (Application.CurrentActivity), with that screen as sender, so
	/// listeners can react once per screen. CurrentActivity is the screen seen last, kept weakly.
	/// </summary>
	internal static class AMApplication
	{
		static readonly object sync = new object();
		static int awake;
		static GenericWeakReference<Activity> currentActivity;

		static AMApplication()
		{
			Application.OnActivityChanged += (sender, e) =>
			{
				currentActivity = currentActivity.SetTargetOrCreate(e.Activity);
				OnActivity?.Invoke(e.Activity, EventArgs.Empty);
			};
		}

		internal static event EventHandler OnActivity;

		internal static Activity CurrentActivity
		{
			get { return currentActivity.GetTarget(); }
		}

		internal static bool IsInForeground
		{
			get { return awake > 0; }
		}

		internal static void Wakeup()
		{
			bool cameToFront;
			lock (sync)
				cameToFront = ++awake == 1;
			if (cameToFront)
				OnActivity?.Invoke(CurrentActivity, EventArgs.Empty);
		}

		internal static void Sleep()
		{
			bool wentToBack;
			lock (sync)
			{
				awake = System.Math.Max(0, awake - 1);
				wentToBack = awake == 0;
			}
			if (wentToBack)
				OnActivity?.Invoke(CurrentActivity, EventArgs.Empty);
		}

		// The names other versions of the screens use for Wakeup and Sleep.
		internal static void OnInForeground() { Wakeup(); }
		internal static void OnOutOfForeground() { Sleep(); }
		internal static void ActivityResumed() { Wakeup(); }
		internal static void ActivityPaused() { Sleep(); }
	}
}
