/*
 * Base activity for the app's screens. It resolves its AppItem from the launch intent on first use
 * and builds the window in OnCreate, unless AppHost restores saved state. It keeps
 * AppHost.Current.CurrentActivity and DreamApplication.CurrentWorkingItem pointed at itself while
 * started or resumed. Most lifecycle overrides log failures as fatal and finish the activity
 * instead of rethrowing. Every content-view overload records the view in a weak reference that
 * OnDestroy clears. For embedded items, a one-time popup for the multi-menu widget is scheduled
 * after the next post-resume.
 */
using Pelvedor.IoC;
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using Pelvedor.Logging;
using Pelvedor.Services;

namespace Pelvedor
{
	[Activity(WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	abstract class BasePelvedorActivity : BaseActivity, IActivityWithApplicationItem, IElementWithApplicationItem
	{
		/// <summary>
		/// Cache behind ApplicationItem. It is filled from the intent on first read or set
		/// directly.
		/// </summary>
		AppItem _ApplicationItem;
		/// <summary>
		/// Weak reference to the last view passed to any SetContentView or AddContentView overload,
		/// so the activity does not keep it alive.
		/// </summary>
		WeakReference<View> ContentViewWeakReference;
		bool _Destroyed;

		public BasePelvedorActivity()
		{
		}

		public BasePelvedorActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal bool Destroyed
		{
			get { return _Destroyed; }
			private set { _Destroyed = value; }
		}

		/// <summary>
		/// The intent is read lazily. If it yields null, each later read tries the intent again.
		/// </summary>
		public AppItem ApplicationItem
		{
			get
			{
				if (_ApplicationItem == null)
				{
					_ApplicationItem = this.GetApplicationItemFromIntent();
				}

				return _ApplicationItem;
			}

			set { _ApplicationItem = value; }
		}

		/// <summary>
		/// The content view must exist before propagation, which may schedule a popup on top of it.
		/// </summary>
		protected virtual void ViewCreated()
		{
			CreateContentView();
			PropagateToApplicationItemForEmbeddedItems();
		}

		internal virtual void CreateContentView()
		{
			// Android accepts window features only before content is added, so this runs ahead of
			// any SetContentView call. The screen is then locked to portrait.
			bool success = RequestWindowFeature(WindowFeatures.NoTitle);

			RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
		}

		/// <summary>
		/// Passing zero to OverridePendingTransition straight after Finish suppresses the closing
		/// animation.
		/// </summary>
		public void Close()
		{
			Finish();
			OverridePendingTransition(0, 0);
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				
				int tid = DreamTimer.Start(int.MaxValue);

				// When AppHost restores the saved state, view creation, status-bar styling and the
				// badge are all skipped.
				if (savedInstanceState != null
					&& AppHost.RestoreInstanceState(savedInstanceState))
				{
					return;
				}

				ViewCreated();
			
				// for page transitions, etc
				ActivityHelper.OverrideStatusBarColor(this);
			
				// add badge hack at application level, which will redisplay the badge from the datacache on any activity.
				MessageBadge.Attach(this, ApplicationItem);
			}
			catch (Exception e)
			{
				Logger.Fatal(StringTable.Get(131076), e.ToString());
				try { base.Finish(); }
				catch { } // we catch but do not do anything, since we've already recorded a fatal error
			}
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// AppHost writes its state into the same bundle before the base class saves its own.
			AppHost.SaveInstanceState(outState);
			base.OnSaveInstanceState(outState);

		}

		protected override void OnStart()
		{
			try
			{
				base.OnStart();

				// OnStart and OnResume both register this activity, so whichever activity ran last
				// is current.
				if (AppHost.Current != null)
				{
					AppHost.Current.CurrentActivity = this;
				}
			}
			catch (Exception e)
			{
				Logger.Fatal(StringTable.Get(131157), e.ToString());
				try { base.Finish(); }
				catch { } // we catch but do not do anything, since we've already recorded a fatal error
			}
		}

		protected override void OnResume()
		{
			try
			{
				base.OnResume();

				AMApplication.ActivityResumed();

				if (AppHost.Current != null)
				{
					AppHost.Current.CurrentActivity = this;
				}

				// Reading ApplicationItem here may trigger the lazy lookup from the intent.
				if (ApplicationItem != null)
				{
					DreamApplication.CurrentWorkingItem = ApplicationItem;
				}
			}
			catch (Exception e)
			{
				Logger.Fatal(StringTable.Get(131238), e.ToString());
				try { base.Finish(); }
				catch { } // we catch but do not do anything, since we've already recorded a fatal error
			}
		}

		protected override void OnPause()
		{
			try
			{
				// Image-cache animations are stopped only when both the host and its cache exist.
				if (AppHost.Current != null)
				{
					if (AppHost.Current.ImageCache != null)
					{
						AppHost.Current.ImageCache.StopCrossFadeAnimations();
					}
				}

				// Uses the same int.MaxValue argument as the DreamTimer.Start call in OnCreate.
				DreamTimer.Flush(int.MaxValue);

				ComponentLifecycle.Notify(ComponentState.Suspended);
				AMApplication.ActivityPaused();
			}
			catch (Exception e)
			{
				AndroidExtensions.Debug(e);
			}
			finally
			{
				// Android requires super.onPause to run, so it sits in finally and runs even if
				// the pause work throws.
				base.OnPause();
			}
		}

		protected override void OnStop()
		{
			try
			{
				// An IllegalStateException from the base stop is logged at debug level only. Other
				// exceptions still propagate.
				base.OnStop();
			}
			catch (Java.Lang.IllegalStateException e)
			{
				AndroidExtensions.Debug(e, StringTable.Get(131319));
			}
		}

		protected override void OnDestroy()
		{
			// The flag is set first, so code that checks Destroyed during teardown already sees
			// the activity as gone.
			Destroyed = true;
			AndroidExtensions.UncacheActivity(ActivityCacheKey);
			ContentViewWeakReference = null;
			
			this.DetachFromMenuView();
			
			try
			{
				base.OnDestroy();
			}
			catch (Java.Lang.IllegalStateException e)
			{	// might happen when a modal is somehow presented on top of the activity, because one of the modal listeners got killed, but not its modal view.
				AndroidExtensions.Debug(e, StringTable.Get(131483));
			}
		}

		public override void Finish()
		{
			try
			{
				base.Finish();
				
				// The badge is detached only if base.Finish does not throw.
				MessageBadge.Detach(this, ApplicationItem);
			}
			catch (Exception e)
			{
				Logger.Fatal(StringTable.Get(131651), e.ToString());
			}
		}

		/// <summary>
		/// With an AppItem, back navigation is delegated to GoBack instead of the default finish.
		/// </summary>
		public override void OnBackPressed()
		{
			// Backward navigation
			
			if (ApplicationItem == null)
			{
				base.OnBackPressed();
				return;
			}

			ApplicationItem.GoBack(this, false);
		}

		void StoreContentView(View view)
		{
			ContentViewWeakReference = new WeakReference<View>(view);
		}

        public override void SetContentView(int layoutResID)
        {
			// A zero resource id falls back to an empty View, so a content view is still set and
			// stored.
			if (layoutResID == 0)
			{
				Logger.Debug(StringTable.Get(131734));
				SetContentView(new View(this));
			}
			else
			{
				// Inflating with a null root drops the layout root's LayoutParams. The inflated
				// view then goes through the View overload.
				SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
			}
		}

        /// <summary>
        /// Each overload stores its view. After AddContentView, the added view replaces the one
        /// stored earlier.
        /// </summary>
        public override void SetContentView(View view)
		{
			base.SetContentView(view);
			StoreContentView(view);
		}

        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
			base.AddContentView(view, @params);
			StoreContentView(view);
		}

        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
			base.SetContentView(view, @params);
			StoreContentView(view);
		}

		// Propagate to embedded views
		
		internal void PropagateToApplicationItemForEmbeddedItems()
		{
			try
			{
				// Exceptions are logged as fatal instead of thrown, so view creation goes on.
				if (ApplicationItem.IsEmbedded())
				{
					OnApplicationItemUpdated();
				}
			}
			catch (Exception e)
			{
				Logger.Fatal(StringTable.Get(131833), e.ToString());
			}
		}
		
		// Multi-menu

		private void OnApplicationItemUpdated()
		{
			// Each missing piece ends the method quietly: app info, a multi-menu widget item, its
			// ignore-widgets preferences, or the settings store. The popup flag is keyed per
			// widget item id, defaults to true, and is set to false once shown.
			ApplicationInfo app_info = DreamApplication.MitaDex.CurrentAppInfo;

			if (app_info == null)
			{
				return;
			}

			AppItem parent = app_info.Items.FirstOrDefault(IsMultiMenuWidget);

			if (parent == null)
			{
				return;
			}

			PreferenceCollection preferences = PreferenceReader.Read(parent, ValueConverter.ToText(KnownPreferences.KnownInfoPreferences.AmIgnoreWidgets), true);

			if (preferences == null
				|| preferences.Count == 0)
			{
				return;
			}

			SettingsStore slt = ServiceLocator.Current.Resolve<SettingsStore>(app_info.Id);
			if (slt == null)
			{
				return;
			}

			string pkey = string.Format(StringTable.Get(131900), parent.Id);
			bool displaypopup = ValueConverter.ToBoolean(slt.GetValue(pkey, true));

			if (displaypopup)
			{
				// The handler is declared first so the lambda can unsubscribe itself. It therefore
				// runs only on the next post-resume.
				EventHandler handler = null;
				handler = new EventHandler((sender, e) =>
				{
					this.OnActivityPostResume -= handler;

					ModalViewOptions options = new ModalViewOptions()
					{
						HideCloseButton = false,
					    IsStylingEnabled = true,
					    ModalViewStyle = ModalViewStyle.PopUp,
					    IsAnimated = true,
					};

					ServiceLocator.Current.Resolve<IModalService>().OpenModalView(parent, options);

					// After this write, later calls for the same widget id read false and skip the
					// popup.
					slt.SetValue(pkey, false);
				});

				this.OnActivityPostResume += handler;
			}
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			ActivityHelper.UpdateConfiguration(this, newConfig);
		}

		/// <summary>
		/// Compares the widget id without regard to case. A null or empty WidgetId gives false.
		/// </summary>
		private static bool IsMultiMenuWidget(AppItem item)
		{
			if (!string.IsNullOrEmpty(item.WidgetId))
			{
				return item.WidgetId.Equals(StringTable.Get(22634), StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}
	}
}
