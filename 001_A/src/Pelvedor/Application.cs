/*
 * Holds app-wide Android state: static access to the application context and asset manager, and
 * per-instance tracking of the current and previous activity. Setting CurrentActivity to a
 * different activity first copies the old one into PreviousActivity, then stores the new one, then
 * raises OnActivityChanged with both. BaseContext and RunOnUIThread both start from
 * CurrentActivity. Both activities are held through GenericWeakReference wrappers rather than
 * plain fields.
 */
#region Using Directives

using Android.App;
using Android.OS;
using Android.Views;
using Pelvedor;
using System;
using System.Drawing;
using System.Threading;
using static System.Collections.Specialized.BitVector32;

#endregion

namespace Pelvedor
{
	internal class Application
	{
        #region Events

        /// <summary>
        /// Raised only from the CurrentActivity setter, and only when the value actually changes.
        /// </summary>
        internal static event EventHandler<ActivityArgs> OnActivityChanged;

		#endregion

		#region Properties

		internal static global::Android.Content.Res.AssetManager AssetManager
		{
			get;
			set;
		}

		/// <summary>The Android application context (what Android.App.Application.Context gives), under
		/// this class's name, which hides Android's inside namespace Pelvedor.</summary>
		internal static global::Android.Content.Context Context
		{
			get { return global::Android.App.Application.Context; }
		}

		/// <summary>
		/// The application context.
		/// </summary>
		internal static global::Android.Content.Context MainContext
		{
			// Returns the same object as Context, since both read Android.App.Application.Context.
			get { return global::Android.App.Application.Context; }
		}

		/// <summary>
		/// Application cache for downloaded images
		/// </summary>
		internal ImageHandler AppImageCache
		{
			// Created on first read when unset; assigning null makes the next read create a fresh
			// handler.
			get { return imageHandler ?? (imageHandler = new ImageHandler ()); }
			set { imageHandler = value; }
		}
		ImageHandler imageHandler;

		GenericWeakReference<Activity> currentActivity;
		/// <summary>
		/// The most recently resumed Activity.
		/// </summary>
		internal Activity CurrentActivity
		{
			get { return currentActivity.GetTarget(); }
			set
			{
				// Setting the same activity again does nothing: no event fires and
				// PreviousActivity keeps its value.
				if (value != CurrentActivity)
				{
					// Must run before the new target is stored, or PreviousActivity would receive
					// the new activity instead of the old one.
					PreviousActivity = CurrentActivity;
					currentActivity = currentActivity.SetTargetOrCreate (value);
					// When the args are built, PreviousActivity already holds the replaced
					// activity.
					OnActivityChanged.Dispatch (this, () => new ActivityArgs { Activity = value, PreviousActivity = PreviousActivity});
				}
			}
		}

        GenericWeakReference<Activity> previousActivity;
		/// <summary>
		/// The last Activity which resumed.
		/// </summary>
		internal Activity PreviousActivity
		{
			get { return previousActivity.GetTarget(); }
			set
			{
				previousActivity = previousActivity.SetTargetOrCreate (value);
			}
		}

		/// <summary>
		/// The most base context aplicable. Should be stable throughout the app.
		/// (In any case not less stable than the AppMain activity.)
		/// </summary>
		internal global::Android.Content.Context BaseContext
		{
			get
			{
				global::Android.App.Activity context = CurrentActivity;
				// Climbs the Parent chain to the top-level activity, so an embedded child activity
				// yields its outermost parent; gives null when there is no current activity.
				while (context != null && context.Parent != null)
				{
					context = context.Parent;
				}
				return context;
			}
		}

		/// <summary>
		/// Drawable cache
		/// </summary>
		internal ImageCache<global::Android.Graphics.Drawables.Drawable> ImageCache { get; set; }

		internal bool IsSDCardAvailable
		{
			// "mounted" is the state Android reports when external storage is mounted with read
			// and write access.
			get { return global::Android.OS.Environment.ExternalStorageState.Equals("mounted"); }
		}

		internal static long RemainingDiskSpace
		{
			get
			{
				global::Android.OS.StatFs statFs = new global::Android.OS.StatFs (global::Android.OS.Environment.RootDirectory.AbsolutePath);
				// The cast to long keeps the product from overflowing int, and dividing by 1048576
				// gives whole megabytes rounded down, for example 100000 blocks of 4096 bytes is
				// 409600000 bytes, which becomes 390.
				return ((long)statFs.AvailableBlocks * statFs.BlockSize) / 1048576;
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Runs a <c>System.Action</c> on the main thread.
		/// </summary>
		/// <param name="a">More information here: http://msdn2.microsoft.com/en-us/library/system.action.aspx</param>
		internal void RunOnUIThread (Action a)
		{
			if (a == null)
			{
				return;
			}
			var activity = CurrentActivity;
			// Gives up with a warning when the current activity reports itself disposed.
			if (activity.IsDisposed ())
			{
				Log.Warning ("No activity to execute action on UI thread.");
				return;
			}
			activity.RunOnUiThread (() =>
			{
				// Exceptions are caught inside the UI-thread callback, so they are logged rather
				// than thrown on the UI thread; ThreadAbortException is dropped without logging.
				try
				{
					a();
				}
				catch (ThreadAbortException)
				{

				}
				catch (Exception ex)
				{
					Log.Warning (ex);
				}
			});
		}

		/// <summary>
		/// Shows the message in an alert on the screen in front.
		/// </summary>
		internal void ShowAlert(string message, string title = "")
		{
			// DWAlertView.Show takes the title first, the reverse of this method's parameter
			// order.
			DWAlertView.Show(title, message);
		}

        #endregion

        #region Sub-Classes

        /// <summary>
        /// Each wrapper is created on the first set and reused for later sets; a getter returns
        /// null until its property has been set.
        /// </summary>
        internal class ActivityArgs : EventArgs
        {
            #region Fields

            GenericWeakReference<Activity> _activity, _prevActivity;

            #endregion

            #region Properties

            internal Activity Activity
            {
                get
                {
                    if (_activity != null)
                    {
                        return _activity.TypedTarget;
                    }
                    return null;
                }
                set
                {
                    if (_activity == null)
                    {
                        _activity = new GenericWeakReference<Activity>(value);
                    }
                    else
                    {
                        _activity.TypedTarget = value;
                    }
                }
            }

            internal Activity PreviousActivity
            {
                get
                {
                    if (_prevActivity != null)
                    {
                        return _prevActivity.TypedTarget;
                    }
                    return null;
                }
                set
                {
                    if (_prevActivity == null)
                    {
                        _prevActivity = new GenericWeakReference<Activity>(value);
                    }
                    else
                    {
                        _prevActivity.TypedTarget = value;
                    }
                }
            }

            #endregion
        }

        #endregion
    }
}
