// Stand-in for the device's activity manager (android.app.ActivityThread, which Mono.Android does not bind):
// the stack of the app's activities and the record of every intent started. All lifecycle calls run on the
// main looper. A host launches the first activity with Launch, presses back with Back, and reads Activities,
// Dialogs and Started; an intent that names no activity class of the app goes to another app and is only recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public static partial class ActivityThread
	{
		static readonly List<Activity> stack = new List<Activity>();
		static readonly List<Intent> started = new List<Intent>();
		static readonly List<Dialog> dialogs = new List<Dialog>();

		/// <summary>The activities, bottom first.</summary>
		public static IReadOnlyList<Activity> Activities
		{
			get { lock (stack) return stack.ToList(); }
		}

		public static Activity Top
		{
			get { lock (stack) return stack.LastOrDefault(); }
		}

		/// <summary>Every intent started, in order.</summary>
		public static IReadOnlyList<Intent> Started
		{
			get { lock (started) return started.ToList(); }
		}

		/// <summary>The dialogs shown and not yet dismissed (hidden ones too), oldest first.</summary>
		public static IReadOnlyList<Dialog> Dialogs
		{
			get { lock (dialogs) return dialogs.ToList(); }
		}

		internal static void AddDialog(Dialog dialog)
		{
			lock (dialogs)
				dialogs.Add(dialog);
		}

		internal static void RemoveDialog(Dialog dialog)
		{
			lock (dialogs)
				dialogs.Remove(dialog);
		}

		/// <summary>Runs the action on the main looper and waits for it; what it throws is thrown here.</summary>
		public static void RunOnMain(Action action)
		{
			if (Looper.MyLooper() == Looper.MainLooper)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				new Handler(Looper.MainLooper).Post(() =>
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						error = e;
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}
			if (error != null)
				throw new AggregateException(error);
		}

		/// <summary>Starts the activity of the intent and runs it up to resumed; returns it.</summary>
		public static Activity Launch(Intent intent)
		{
			Activity activity = null;
			RunOnMain(() => activity = PerformLaunch(null, intent, -1));
			return activity;
		}

		/// <summary>The back key, pressed and released on the top activity.</summary>
		public static void Back()
		{
			RunOnMain(() =>
			{
				Dialog dialog;
				lock (dialogs)
					dialog = dialogs.LastOrDefault(d => d.IsShowing);
				if (dialog != null)
				{
					dialog.OnBackPressed();
					return;
				}
				var top = Top;
				if (top == null)
					return;
				top.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back));
				top.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back));
			});
		}

		internal static void Start(Activity from, Intent intent, int requestCode)
		{
			if (intent == null)
				throw new ArgumentNullException(nameof(intent));
			new Handler(Looper.MainLooper).Post(() => PerformLaunch(from, intent, requestCode));
		}

		static Activity PerformLaunch(Activity from, Intent intent, int requestCode)
		{
			lock (started)
				started.Add(intent);
			var type = intent.Component?.Type;
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
				return null;
			if ((intent.Flags & (ActivityFlags.ClearTask | ActivityFlags.NewTask)) == (ActivityFlags.ClearTask | ActivityFlags.NewTask))
				foreach (var old in Activities.Reverse())
					Destroy(old, false);
			if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				var existing = Activities.LastOrDefault(a => a.GetType() == type);
				if (existing != null)
					foreach (var above in Activities.SkipWhile(a => a != existing).Reverse())
						Destroy(above, false);
			}
			var previous = Top;
			if (previous != null && previous.State == 2)
			{
				previous.PerformPause();
				previous.State = 1;
			}
			var activity = (Activity)Activator.CreateInstance(type, true);
			activity.Intent = intent;
			if (from != null && requestCode >= 0)
			{
				activity.ResultTo = from;
				activity.RequestCode = requestCode;
			}
			lock (stack)
				stack.Add(activity);
			activity.PerformCreate(null);
			activity.PerformStart();
			activity.State = 1;
			activity.PerformResume();
			activity.State = 2;
			if (previous != null && previous.State == 1)
			{
				previous.PerformStop();
				previous.State = 0;
			}
			return activity;
		}

		internal static void Finish(Activity activity)
		{
			new Handler(Looper.MainLooper).Post(() => Destroy(activity, true));
		}

		static void Destroy(Activity activity, bool resumeNext)
		{
			bool wasTop;
			lock (stack)
			{
				if (!stack.Contains(activity))
					return;
				wasTop = stack.LastOrDefault() == activity;
			}
			if (activity.State == 2)
			{
				activity.PerformPause();
				activity.State = 1;
			}
			Activity next = null;
			lock (stack)
			{
				stack.Remove(activity);
				if (wasTop)
					next = stack.LastOrDefault();
			}
			if (resumeNext && next != null && next.State == 0)
			{
				next.PerformRestart();
				next.PerformStart();
				next.State = 1;
			}
			if (activity.ResultTo != null && Activities.Contains(activity.ResultTo))
				activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
			if (resumeNext && next != null && next.State == 1)
			{
				next.PerformResume();
				next.State = 2;
			}
			if (activity.State == 1)
				activity.PerformStop();
			activity.State = 0;
			activity.PerformDestroy();
			activity.IsDestroyed = true;
		}
	}
}
