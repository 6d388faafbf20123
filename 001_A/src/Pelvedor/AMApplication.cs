using System;
using System.Threading;

namespace Pelvedor
{
	/// <summary>
	/// The app's foreground state as its activities report it: a resumed activity wakes the app (and
	/// raises OnActivity with that activity as sender), a paused one lets it sleep. The app is in the
	/// foreground while more activities have woken it than have gone to sleep.
	/// </summary>
	internal static class AMApplication
	{
		static int awake;

		/// <summary>Raised on every wake-up, with the current activity as sender.</summary>
		internal static event EventHandler OnActivity;

		internal static bool IsInForeground
		{
			get { return awake > 0; }
		}

		/// <summary>The activity on screen, as the runtime keeps it; null before the runtime has one.</summary>
		internal static global::Android.App.Activity CurrentActivity
		{
			get { return Runtime.ApplicationInstance == null ? null : Runtime.ApplicationInstance.CurrentActivity; }
		}

		internal static void Wakeup()
		{
			Interlocked.Increment(ref awake);
			OnActivity.Dispatch(CurrentActivity, EventArgs.Empty);
		}

		internal static void Sleep()
		{
			// Never below zero: a pause without a resume before it (an activity started before the
			// runtime) leaves the count as it is.
			int current;
			do
			{
				current = awake;
				if (current == 0)
				{
					return;
				}
			}
			while (Interlocked.CompareExchange(ref awake, current - 1, current) != current);
		}

		internal static void ActivityResumed()
		{
			Wakeup();
		}

		internal static void ActivityPaused()
		{
			Sleep();
		}

		internal static void OnInForeground()
		{
			Wakeup();
		}

		internal static void OnOutOfForeground()
		{
			Sleep();
		}
	}
}
