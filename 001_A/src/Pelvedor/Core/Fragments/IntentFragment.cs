/*
 * Lets a fragment show a whole activity. The activity is created from an Intent by an
 * ActivityLoader, and its view is detached and returned as the fragment's view. The Intent comes
 * from the property or else from the "intent" parcelable in Arguments. Each fragment lifecycle
 * step after creation is forwarded to the loader by the activity's Id: resume and restore, then
 * pause, stop and destroy-view. Destroy-view clears the activity so the next OnCreateView loads a
 * new one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Pelvedor.Components.Fragments.Generic;
using Pelvedor.Core.Navigation;
using Android.OS;

namespace Pelvedor.Core.Fragments
{
    [Obsolete("Rewrite your Activity to a Fragment")]
    internal class IntentFragment : GenericViewFragment<View>, IActivityLoader
	{
		public const string INTENT = "intent";

		public Intent Intent { get; set; }
		public BackgroundActivity BackgroundActivity { get; protected set; }
		public ActivityLoader ActivityLoader { get; set; }

		public IntentFragment(System.IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner){}
		/// <summary>
		/// Without an explicit loader, the navigation controller's loader is used.
		/// </summary>
		public IntentFragment() : base()
		{
			ActivityLoader = NavigationController.ActivityLoader;
		}
		public IntentFragment(ActivityLoader loader): base()
		{
			ActivityLoader = loader ?? NavigationController.ActivityLoader;
		}
		public IntentFragment(Intent intent, ActivityLoader loader = null): this(loader)
		{
			Intent = intent;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            try
			{
                // When the fragment's view is rebuilt while it still holds its activity, the
                // existing activity view is reused and not loaded again.
                if (BackgroundActivity != null)
				{
					return BackgroundActivity.View.RemoveFromParent();
				}
				if (_view != null)
				{
					_view.Destroy();
				}
				// Arguments are only read when no Intent was set directly, so a set Intent
				// property takes priority.
				if (Intent == null && Arguments != null && Arguments.ContainsKey(INTENT))
				{
					Intent = (Intent)Arguments.GetParcelable(INTENT);
                }
                if (Intent != null)
                {
                    BackgroundActivity = CreateActivity();
                    View = BackgroundActivity.View.RemoveFromParent();
                    return _view;
                }
                return null;
            }
			catch(Exception e)
			{
				Log.Error("[IntentFragment] CreateView Error: {0}\n{1}", e.Message, e);
                return null;
			}
		}

		protected virtual BackgroundActivity CreateActivity()
		{
			// If ActivityLoader was cleared, the controller's current loader is tried again at
			// load time.
			var loader = ActivityLoader ?? NavigationController.ActivityLoader;
			if(loader == null)
			{
				throw new Exception("ActivityLoader not set");
			}
			return loader.Load(Intent);
		}

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
        }

		public override void OnResume()
		{
			base.OnResume();
			OnResumeLoader();
		}

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            // After a state restore, the loader is resumed here as well as in OnResume.
            if (savedInstanceState != null)
            {
                OnResumeLoader();
            }
        }

		public override void OnPause()
		{
			// Pause, stop and destroy-view all notify the loader before the base fragment's own
			// handling.
			OnPauseLoader();
            base.OnPause();
		}

        public override void OnStop()
        {
			OnStopLoader();
            base.OnStop();
        }

		public override void OnDestroyView()
		{
			OnDestroyLoader();
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

        internal virtual void OnResumeLoader()
		{
            try
            {
                if (BackgroundActivity != null)
                {
                    ActivityLoader.OnResume(BackgroundActivity.Id);
                    // Resuming also makes the hosted view visible again; pausing hides it.
                    BackgroundActivity.View.NotDestroyed(v => v.SetVisible(true, false));
                }
                else
                {
                    Log.Warning("[IntentFragment] Could not resume background activity: BackgroundActivity is null");
                }
            }
            catch (Exception e)
            {
                e.Debug($"Error resuming internal Activity: {BackgroundActivity.Id} / {BackgroundActivity.Activity}");
            }
		}

        internal virtual void OnPauseLoader()
        {
			try
			{
                if (BackgroundActivity != null)
				{
					// IsRemoving lets the loader tell whether the fragment is being removed for
					// good or only paused.
					ActivityLoader.OnPause(BackgroundActivity.Id, IsRemoving);
                    BackgroundActivity.View.NotDestroyed(v => v.SetVisible(false, false));
				}
			}
            catch (Exception e)
            {
                e.Debug($"Error pausing internal Activity: {BackgroundActivity.Id} / {BackgroundActivity.Activity}");
            }
        }

        internal virtual void OnStopLoader()
		{
            try
            {
                if(BackgroundActivity != null)
                {
					ActivityLoader.OnStop(BackgroundActivity.Id);
                }
            }
            catch (Exception e)
            {
                e.Debug($"Error stopping internal Activity: {BackgroundActivity.Id} / {BackgroundActivity.Activity}");
            }
        }

        internal virtual void OnDestroyLoader()
		{
			try
			{
                if (BackgroundActivity != null)
				{
					ActivityLoader.OnDestroy(BackgroundActivity.Id, IsRemoving);
				}
			}
			catch (Exception e)
			{
				e.Debug($"Error destroying internal Activity: {BackgroundActivity.Id} / {BackgroundActivity.Activity}");
            }
			// Cleared even when the loader fails, so the next OnCreateView loads a new activity
			// and does not reuse a broken one.
			BackgroundActivity = null;
		}
	}
}
