/*
 * Provides the shared lifecycle for the app's activities. OnCreate either hands control to
 * BaseApp.RestartAppIfProcessKilled when there is saved state, or runs Init, which requests a
 * title-less portrait window and may schedule a one-time popup. OnStart and OnResume register the
 * activity as BaseApp.Instance.App, and OnResume also publishes its ApplicationItem through
 * MitaDexsGlobal. OnPause flushes the image cache and clears page-scoped menu items. When
 * OnCreate, OnStart or OnResume throws, the error is logged and the activity is finished through
 * base.Finish, which skips the transition animation added by the Finish override.
 */
using Pelvedor;
using Pelvedor.IoC;
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Orientation, keyboard and screen-size changes are listed here so Android delivers them to
	/// OnConfigurationChanged instead of recreating the activity.
	/// </summary>
	[Activity (WindowSoftInputMode=SoftInput.AdjustResize | SoftInput.StateHidden, ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize )]
	internal abstract class BaseAndroidActivity : BaseActivity, IApplicationAware, IActivityLifecycle
	{

		MitaDex item;
		private WeakReference<View> contentView;

		public BaseAndroidActivity ()
		{
		}

		public BaseAndroidActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

	    internal bool Destroyed { get; private set; }

	    public MitaDex ApplicationItem
		{
			// The item is resolved lazily on first read and cached. A null result is not cached,
			// so the lookup runs again on the next read.
			get { return item ?? (item = BaseAppActivity.GetMitaDex(this)); }
			set { item = value; }
		}

		/// <summary>
		/// Init is called from OnCreate after base.OnCreate and before any content is set, which
		/// Android requires for RequestWindowFeature.
		/// </summary>
		protected virtual void Init()
		{
			RequestFeatures ();
			ShowPopupIfNeeded();
		}

		internal virtual void RequestFeatures()
		{
			var requestResult = RequestWindowFeature (WindowFeatures.NoTitle);
			RequestedOrientation = ScreenOrientation.Portrait;
		}


		public void SuppressWindowAnimatedOpeningStyle()
		{
			// OverridePendingTransition(0, 0) comes right after Finish so that the closing
			// animation is suppressed.
			Finish ();
			this.OverridePendingTransition (0, 0);
		}
		 

		protected override void OnCreate (global::Android.OS.Bundle savedInstanceState)
		{
			try {
				base.OnCreate (savedInstanceState);
				// In case the OS kill the process; restart at the beginning
				var currentTime = DateTimeUtils.GetCurrentTimeMs (int.MaxValue);
				if (savedInstanceState != null)
				{
					// When the restart path is taken, Init and the activity logging are skipped
					// entirely.
					if (BaseApp.RestartAppIfProcessKilled (savedInstanceState)) {
						return;
					}
				}

				Init ();
				BaseAppActivity.LogActiveActivity(this);
				ActivityTracker.LogApplicationInitialized (this, ApplicationItem);
			} catch (Exception ex) {
				Logger.Exception ("Error in the OnCreate method of the base activity", ex.ToString ());
				// The empty inner catch keeps a failing Finish from escaping OnCreate.
				try {
					base.Finish ();
				} catch {
				}
			}
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// App state is written into the bundle before the base class saves its own view state.
			BaseApp.SaveAppState(outState);
			base.OnSaveInstanceState(outState);
		}

		protected override void OnStart()
		{
			try
			{
				base.OnStart();
				if (BaseApp.Instance != null)
				{
					BaseApp.Instance.App = this;
				}
			}
			catch (Exception ex)
			{
				Logger.Exception("Error in the OnStart method of the base activity", ex.ToString());
				try
				{
					base.Finish();
				}
				catch
				{
				}
			}
		}

		protected override void OnResume()
		{
			try {
				base.OnResume ();
				AMApplication.OnInForeground ();
				if (BaseApp.Instance != null) {
					BaseApp.Instance.App = this;
				}
				if (ApplicationItem != null) {
					MitaDexsGlobal.DisplayedApplicationItem = ApplicationItem;
				}
			} catch (Exception ex) {
				Logger.Exception ("Error in the OnResume method of the base activity", ex.ToString ());
				try {
					base.Finish ();
				} catch {
				}
			}
		}
		

		protected override void OnPause()
		{
			try
			{
				if (BaseApp.Instance != null && BaseApp.Instance.ImageCache != null)
				{
					BaseApp.Instance.ImageCache.FlushCache();
				}

				DateTimeUtils.StopCountingTime(int.MaxValue);
				OptionsMenuManager.ClearItems(OptionsMenuScope.Page);
				AMApplication.OnOutOfForeground ();
				base.OnPause();
			}
			catch (Exception ex)
			{
				// Unlike the other lifecycle methods, a failure here is only logged and the
				// activity keeps running.
				ex.Debug(null, true, false);
			}
		}

		protected override void OnStop()
		{
			try
			{
				base.OnStop();
			}
			catch (Java.Lang.IllegalStateException ex) {
				ex.Debug ("Error in the OnStop method of the base activity", true, false);
			}
		}

		protected override void OnDestroy()
		{
			// The flag is set before anything is torn down, so code that checks Destroyed sees the
			// activity as gone during cleanup.
			Destroyed = true;
			AndroidExtensions.Destroy (UIRunnable);
			this.contentView = null;
			BaseAppActivity.LogActivityDestroyed (this);
			try
			{
				base.OnDestroy();
			}
			catch (Java.Lang.IllegalStateException ex) {
				ex.Debug ("Error in the OnDestroy method of the base activity", true, false);
			}
		}

		public override void Finish()
		{
			try
			{
				base.Finish();
				// The transition animation runs only if base.Finish did not throw.
				ActivityTracker.PerformTransitionAnimation (this,ApplicationItem);
			}
			catch (Exception ex)
			{
				Logger.Exception("Error while calling FINISH", ex.ToString());
			}
		}

		public override void OnBackPressed()
		{
			// Passes false, whereas the action-bar back button in PatternActivity passes true.
			BaseAppActivity.GoBack (ApplicationItem, this, false);
		}

		private void OnContentView(View view)
		{
			// A weak reference lets the activity track its view without keeping it alive.
			contentView = new WeakReference<View>(view);
		}

		public override void SetContentView(int layoutResID)
		{
			// A resource id of 0 is replaced by an empty View. Both branches go through the
			// virtual SetContentView(View), so subclass wrapping still applies.
			if (layoutResID == 0) {
				Logger.Error ("This activity was initalized without a layout");
				SetContentView (new View (this));
			} else {
				SetContentView (LayoutInflater.From (this).Inflate(layoutResID, null));
			}
		}

		public override void SetContentView(View view)
		{
			base.SetContentView(view);
			OnContentView(view);
		}

		public override void AddContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.AddContentView(view, @params);
			OnContentView(view);
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.SetContentView(view, @params);
			OnContentView(view);
		}

		/// <summary>
		/// Only root items can show the popup. Any failure, including a null ApplicationItem, is
		/// logged and ignored.
		/// </summary>
		internal void ShowPopupIfNeeded()
		{
			try
			{
				if (ApplicationItem.IsRootItem())
				{
					ShowPopupOnce ();
				}
			}
			catch (Exception ex)
			{
				Logger.Exception("Error loading settings in base activity", ex.ToString());
			}
		}


		/// <summary>
		/// The popup is shown only if the application has an item whose WidgetId is "DwBgImage"
		/// (compared case-insensitively), that item has popup pages, and settings resolve. The
		/// "shown" flag key is built from the item id, so id 42 gives "42:0", and a missing flag
		/// defaults to true.
		/// </summary>
		private void ShowPopupOnce()
		{
			Pelvedor.ApplicationInfo appInfo = MitaDexsGlobal.MitaDex.Application;
			if (appInfo == null) {
				return;
			}
			var popupItem = appInfo.Items.FirstOrDefault (x => !string.IsNullOrEmpty (x.WidgetId) && x.WidgetId.Equals ("DwBgImage", StringComparison.OrdinalIgnoreCase));
			if (popupItem == null) {
				return;
			}
			var pageItems = WidgetQuery.FindAll (popupItem, ValueConverter.ToText (ContentTypes.Current.PopupPage), true);
			if (pageItems == null || pageItems.Count == 0)
			{
				return;
			}
			var settings = ServiceLocator.Current.Resolve<ApplicationObject> (appInfo.Id);
			if (settings == null)
			{
				return;
			}
			var shownKey = string.Format ("{0}:0", popupItem.Id);
			var showPopup = ValueConverter.ToBoolean (settings.GetValue (shownKey, true));

			if (!showPopup) {
				return;
			}
			EventHandler onPostResume = null;
			// The handler unsubscribes itself before doing any work, so the popup appears at most
			// once per activity. Storing false afterwards stops later launches from showing it
			// again.
			onPostResume = (sender, e) => {
				OnActivityPostResume -= onPostResume;
				var options = new ModalViewOptions {
					HideCloseButton = false,
					IsStylingEnabled = true,
					ModalViewStyle = ModalViewStyle.PopUp,
					IsAnimated = true
				};
				ServiceLocator.Current.Resolve<IModalPresenter> ().Show (popupItem, options);
				settings.SetValue (shownKey, false);
			};
			OnActivityPostResume += onPostResume;
		}

		public override void OnConfigurationChanged (Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			BaseAppActivity.OnConfigurationChanged (this, newConfig);
		}
	}
}
