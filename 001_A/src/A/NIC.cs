using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;
using Pelvedor.Components.Fragments.Generic;
using Pelvedor.Core.Navigation;
using Android.Content;

namespace A
{
	/// <summary>
	/// Replace the BackgroundActivity with ActivityLoader
	/// </summary>
	[Obsolete("Rewrite your Activity to a Fragment")]
	internal class NIC : GenericViewFragment<View>, IActivityLoader
	{
		/// <summary>
		/// The key "intent" names the Intent argument that OnCreateView reads from Arguments when
		/// no Intent has been set.
		/// </summary>
		public const string UR = "intent";
		Intent intent;
		ActivityLoader activityLoader;
		Pelvedor.Core.Navigation.BackgroundActivity backgroundActivity;

		/// <summary>
		/// The Android runtime uses this when it re-creates the managed wrapper. No Intent is set
		/// here, so OnCreateView reads it from Arguments.
		/// </summary>
		public NIC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// Introduce an Intent and it starts the activity on view creation.
		/// </summary>
		public NIC(Intent intent, ActivityLoader activityLoader = null) : this(activityLoader) => Intent = intent;

		public NIC() => ActivityLoader = NavigationController.ActivityLoader;
		/// <summary>
		/// A null loader argument falls back to NavigationController.ActivityLoader.
		/// </summary>
		public NIC(ActivityLoader activityLoader) => ActivityLoader = activityLoader ?? NavigationController.ActivityLoader;

		public Intent Intent { get => intent; set => intent = value; }
		public BackgroundActivity BackgroundActivity { get => backgroundActivity; protected set => backgroundActivity = value; }
		public ActivityLoader ActivityLoader { get => activityLoader; set => activityLoader = value; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Any failure is logged and the fragment gets no view.
			try
			{
				// There is already an existing background activity that we have to reuse
				if (BackgroundActivity != null)
					return BackgroundActivity.View.RemoveFromParent();

				// If we have a parent, remove it.
				_view?.Destroy();

				// Load the intent on first creation.
				if (Intent == null)
					if (Arguments != null)
						if (Arguments.ContainsKey(RMB.C(132026)))
							Intent = (Intent)Arguments.GetParcelable(RMB.C(132026));

				// Without an Intent, from the constructor or from Arguments, nothing is loaded and
				// no view is returned.
				if (Intent != null)
				{
					BackgroundActivity = WED();
					// The view is detached from any earlier parent first, because an Android view
					// can have only one parent.
					View = BackgroundActivity.View.RemoveFromParent<View>();
					return _view;
				}

				return null;
			}
			catch (Exception ex)
			{
				Log.Error(RMB.C(132039), ex.Message, ex.ToString());
			}
			return null;
		}

		/// <summary>
		/// Load the BackgroundActivity with an intent
		/// </summary>
		protected virtual BackgroundActivity WED()
		{
			// The property setter accepts null, so the fallback is repeated here. Loading throws
			// only if NavigationController.ActivityLoader is null as well.
			var activityLoader = ActivityLoader ?? NavigationController.ActivityLoader;

			if (activityLoader == null)
				throw new Exception(RMB.C(132124));

			return activityLoader.Load(Intent);
		}

		public override void OnAttach(Activity activity)
		{
			base.OnAttach(activity);
		}

		/// <summary>
		/// Resumes or loads the view of the activity.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			// Runs on every resume. With no loaded activity it only logs.
			this.UED();
		}
		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);
			// Runs here only when there is saved state. OnResume then runs UED again.
			if (savedInstanceState != null)
				this.UED();
		}

		/// <summary>
		/// On Pause for fragment. Pause the Acitivity.
		/// </summary>
		public override void OnPause()
		{
			// The hosted activity is paused before the fragment's own pause, the reverse of
			// OnResume, where it resumes after.
			IQD();
			base.OnPause();
		}

		/// <summary>
		/// On Stop for fragment. Stop the activity.
		/// </summary>
		public override void OnStop()
		{
			CQD();
			base.OnStop();
		}

		/// <summary>
		/// Destroy activity, but the activity can stay, and the view of the fragment can also stay.
		/// </summary>
		public override void OnDestroyView()
		{
			// DQD always clears BackgroundActivity, even if the loader throws, so the next
			// OnCreateView loads again from the Intent.
			DQD();
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		internal virtual void UED()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnResume(BackgroundActivity.Id);
					BackgroundActivity.View.NotDestroyed(item => item.SetVisible(true, false));
				}
				else
					Log.Warning(RMB.C(132169));
			}
			catch (Exception ex)
			{
				Pelvedor.AndroidExtensions.Debug(ex, string.Format(RMB.C(132333), BackgroundActivity.Id, BackgroundActivity.Activity), true, false);
			}
		}

		internal virtual void IQD()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnPause(BackgroundActivity.Id, IsRemoving);
					BackgroundActivity.View.NotDestroyed(item => item.SetVisible(false, false));
				}
			}
			catch (Exception ex)
			{
				Pelvedor.AndroidExtensions.Debug(ex, string.Format(RMB.C(132420), BackgroundActivity.Id, BackgroundActivity.Activity), true, false);
			}
		}

		internal virtual void CQD()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnStop(BackgroundActivity.Id);
				}
			}
			catch (Exception ex)
			{
				Pelvedor.AndroidExtensions.Debug(ex, string.Format(RMB.C(132505), BackgroundActivity.Id, BackgroundActivity.Activity), true, false);
			}
		}

		internal virtual void DQD()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnDestroy(BackgroundActivity.Id, IsRemoving);
				}
			}
			catch (Exception ex)
			{
				Pelvedor.AndroidExtensions.Debug(ex, string.Format(RMB.C(132592), BackgroundActivity.Id, BackgroundActivity.Activity), true, false);
			}
			BackgroundActivity = null;
		}
	}
}
