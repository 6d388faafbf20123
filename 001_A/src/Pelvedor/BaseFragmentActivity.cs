/*
 * An activity base that hosts fragments for one ApplicationItem. It fetches that item lazily from
 * UIManager, registers itself with UIManager and as the runtime's current activity, and animates
 * in and out through TransitionManager. A fresh create sets up the window and, for a main-menu
 * item, may schedule an intro modal that is shown once. When Runtime restores saved state, the
 * rest of creation is skipped. Pause and resume drive application sleep and wake and cache work,
 * and the last content view is held weakly so OnDestroy can destroy it.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor.Controls;

using Pelvedor.Services;
using Pelvedor.IoC;
using Pelvedor.Helpers;

namespace Pelvedor
{
    /// <summary>
    /// The listed configuration changes go to OnConfigurationChanged instead of recreating the
    /// activity; the keyboard starts hidden and the window resizes around it.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    abstract class BaseFragmentActivity : BaseActivity, INavigationActivity, ISupportsApplicationItem
    {
        private ApplicationItem _applicationItem = null;

        internal bool Destroyed { get; private set; }
        /// <summary>
        /// The first read asks UIManager and caches the result; a null result is not cached, so
        /// every read retries until an item is found or set.
        /// </summary>
        public ApplicationItem ApplicationItem
        {
            get
            {
                if (_applicationItem == null)
                {
                    _applicationItem = UIManager.FetchApplicationItem(this);
                }
                return _applicationItem;
            }
            set
            {
                _applicationItem = value;
            }
        }
        /// <summary>
        /// Held weakly so the activity does not keep its view tree alive; null until a content view
        /// is set and again after OnDestroy.
        /// </summary>
        private System.WeakReference<View> _rootView = null;
        internal View RootView
        {
            get
            {
                return _rootView.GetTarget();
            }
        }

        public BaseFragmentActivity()
            : base()
        {
        }
        public BaseFragmentActivity(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Called only from OnCreate when the activity is not being restored; window features are
        /// requested before any content view is set, as Android requires.
        /// </summary>
        protected virtual void Initialize()
        {
            SetupWindow();
            RenderIntroWidget();
        }

        internal virtual void SetupWindow()
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            RequestedOrientation = ScreenOrientation.Portrait;
        }

        public void FinishScreen()
        {
            // Passing 0 and 0 right after Finish suppresses the system transition animation.
            Finish();
            OverridePendingTransition(0, 0);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                DrawableCache.UpdateCacheSize(int.MaxValue);

                // When Runtime reports that it restored the saved state, window setup, UIManager
                // wiring and the entry animation are all skipped.
                if (savedInstanceState != null && Runtime.RestoreInstanceState(savedInstanceState))
                {
                    return;
                }

                Initialize();
                UIManager.WireActivity(this);

                TransitionManager.AnimateIn(this, ApplicationItem);
            }
            catch (System.Exception ex)
            {
                Log.Error("Error creating BaseFragmentActivity: {0}", ex.ToString());
                // Calls base.Finish directly, which bypasses this class's Finish override and its
                // exit animation; a failure here is ignored.
                try { base.Finish(); }
                catch { }
            }
        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            Runtime.SaveInstanceState(outState);
            base.OnSaveInstanceState(outState);
        }
        protected override void OnStart()
        {
            try
            {
                base.OnStart();

                if (Runtime.ApplicationInstance != null)
                {
                    // Set again in OnResume, so returning to this activity always makes it
                    // current.
                    Runtime.ApplicationInstance.CurrentActivity = this;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("Error starting BaseFragmentActivity: {0}", ex.ToString());
                try { base.Finish(); }
                catch { }
            }
        }
        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                AMApplication.Wakeup();

                if (Runtime.ApplicationInstance != null)
                {
                    Runtime.ApplicationInstance.CurrentActivity = this;
                }

                if (this.ApplicationItem != null)
                {
                    AppData.CurrentItem = this.ApplicationItem;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("Error resuming BaseFragmentActivity: {0}", ex.ToString());
                try { base.Finish(); }
                catch { }
            }
        }

        /// <summary>
        /// Raised each time the screen's resume has completed (after OnResume).
        /// </summary>
        internal event EventHandler OnActivityPostResume;

        /// <summary>
        /// Raised after the base call, so subscribers run on a fully resumed activity;
        /// PrepareIntroWidget relies on this.
        /// </summary>
        protected override void OnPostResume()
        {
            base.OnPostResume();
            OnActivityPostResume?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPause()
        {
            try
            {
                // Pending image loads are cancelled before the activity pauses.
                if (Runtime.ApplicationInstance != null && Runtime.ApplicationInstance.ImageCache != null)
                {
                    Runtime.ApplicationInstance.ImageCache.CancelPending();
                }

                DrawableCache.UpdateCacheSizeAsync(int.MaxValue);

                ActionsController.LeaveScope(ActionScope.Screen);

                AMApplication.Sleep();
            }
            catch (System.Exception ex)
            {
                ex.Debug();
            }
            finally
            {
                // In finally, so the required base call runs even when the cleanup above throws.
                base.OnPause();
            }
        }
        protected override void OnStop()
        {
            try
            {
                base.OnStop();
            }
            catch (Java.Lang.IllegalStateException ex) //Inner Exception stopping FragmentActivity, probably fragment transaction stuff...
            {
                ex.Debug(msg: "Inner Exception stopping FragmentActivity, probably fragment transaction stuff...");
            }
        }

        protected override void OnDestroy()
        {
            // Set first, and the root view is destroyed and the activity unregistered before the
            // base call, so all of this happens even if base.OnDestroy throws.
            Destroyed = true;
            _rootView?.GetTarget()?.Destroy();
            _rootView = null;
            UIManager.UnwireActivity(this);

            try
            {
                base.OnDestroy();
            }
            catch (Java.Lang.IllegalStateException ex) //Inner Exception destroying FragmentActivity, probably fragment transaction stuff...
            {
                ex.Debug(msg: "Inner Exception destroying FragmentActivity, probably fragment transaction stuff...");
            }
        }

        public override void Finish()
        {
            try
            {
                base.Finish();
                // The exit animation starts only after base.Finish returns without an exception.
                TransitionManager.AnimateOut(this, ApplicationItem);
            }
            catch (System.Exception ex)
            {
                Log.Error("Error finishing BaseFragmentActivity: {0}", ex.ToString());
            }
        }
        public override void OnBackPressed()
        {
            // The base method is never called; UIManager alone decides whether the screen closes.
            UIManager.Back(ApplicationItem, this, false);
        }

        /// <summary>
        /// Each content call replaces the tracked root, so after AddContentView the added view
        /// becomes RootView.
        /// </summary>
        private void HandleContentView(View view)
        {
            _rootView = new System.WeakReference<View>(view);
        }

        public override void SetContentView(int layoutResID)
        {
            // A zero id means no layout: an empty View is set instead, so RootView is still
            // tracked.
            if (layoutResID == 0)
            {
                Log.Warning("Layout Resource id not set (0), adding Empty View");
                SetContentView(new View(this));
                return;
            }
            // Inflated without a parent, then passed to the View overload, which records it as the
            // root.
            SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));

        }
        public override void SetContentView(View view)
        {
            base.SetContentView(view);
            HandleContentView(view);
        }
        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            base.AddContentView(view, @params);
            HandleContentView(view);
        }
        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            base.SetContentView(view, @params);
            HandleContentView(view);
        }

        /// <summary>
        /// Errors are logged and not rethrown, so a failing intro never stops activity creation;
        /// only a main-menu item prepares an intro.
        /// </summary>
        internal void RenderIntroWidget()
        {
            try
            {
                if (ApplicationItem.IsMainMenu())
                {
                    PrepareIntroWidget();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error rendering Intro widget: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Returns quietly when any part is missing: the application, an item whose widget id
        /// matches, an intro list that is null or empty after Prepare, or the settings service.
        /// </summary>
        private void PrepareIntroWidget()
        {
            ApplicationInfo application = AppData.MitaDex.DreamApp;
            if (application is null)
            {
                return;
            }
            ApplicationItem introWidget = application.Items.FirstOrDefault(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals("153C2BC1-DFB6-44EB-BD6E-34E059E50242", StringComparison.OrdinalIgnoreCase));
            if (introWidget is null)
            {
                return;
            }

            CMSList list = DataManager.GetCMSList(introWidget, MitaDex.Global.DBGuidNull(Environment.CmsTypes.Intro), true);
            if (list is null || list.Prepare().Count == 0)
            {
                return;
            }
            IApplicationSettingsService applicationSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);
            if (applicationSettingsService is null)
            {
                return;
            }

            // The flag is keyed by the widget item's id and defaults to true, so a missing setting
            // counts as a first launch.
            string settingkey = $"IsFirstLaunch-{introWidget.Id}";
            bool isfirstlaunch = MitaDex.Global.DBBool(applicationSettingsService.LoadValue(settingkey, true));
            if (isfirstlaunch)
            {
                // Declared before it is assigned so the lambda can unsubscribe itself: it runs on
                // the first post-resume only, shows the modal, then saves false so later launches
                // skip the intro.
                EventHandler displayIntro = null;
                displayIntro = (s, a) => {
                    OnActivityPostResume -= displayIntro;
                    var options = new ModalViewOptions()
                    {
                        HideCloseButton = false,
                        IsStylingEnabled = true,
                        ModalViewStyle = ModalViewStyle.PopUp,
                        IsAnimated = true
                    };
                    var uiService = ServiceLocator.Default.Resolve<IUIService>();
                    uiService.ShowModalView(introWidget, options);
                    applicationSettingsService.SaveValue(settingkey, false);
                };
                OnActivityPostResume += displayIntro;
            }
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // UIManager is told after the base call, since the attribute keeps these changes from
            // recreating the activity.
            UIManager.ConfigurationChanged(this, newConfig);
        }
    }
}
