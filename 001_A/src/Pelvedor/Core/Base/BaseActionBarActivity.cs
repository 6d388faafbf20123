/*
 * Wraps every content view the activity receives in a RelativeLayout that also holds the
 * AMActionBar and an ad container. OnCreate reads the enabling extra before base creation runs,
 * and Initialize later builds the bar and ad container only when the bar is enabled and an
 * ApplicationItem exists. SetContentView and AddContentView all pass through InitContentView,
 * which does the wrapping. On resume the bar is restyled when the activity is hosted inside
 * another IActionBarActivity, and on pause the screen-scoped actions are dropped. The options menu
 * is filled through ActionsController with Reload and Settings actions where they apply.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Android.Support.V7.Widget;
using System;
using System.Collections.Generic;

namespace Pelvedor.Core.Base
{
    [Activity(WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    internal class BaseActionBarActivity : BaseFragmentActivity, IActionBarActivity
    {
		/// <summary>
		/// With top ads the height is 94 instead of 44 before the Ios() conversion, because
		/// InitAdContainer puts a top ad 44 below the top edge; content pushed down by this height
		/// therefore clears both the bar and the ad.
		/// </summary>
		internal int ActionBarHeight => "top" == AdService.AdType() ? 94.Ios() : 44.Ios();

		/// <summary>
		/// Intent extra key. When the extra is missing, the bar is enabled (the default passed in
		/// OnCreate is true).
		/// </summary>
		public const string ACTIONBAR_ENABLED_EXTRA = "actionbar_enabled";
		
		// Members
		protected bool _actionBarEnabled;

		// Properties
		public View ContentView { get; private set; }
		public AMActionBar AMActionBar { get; private set; }
		/// <summary>
		/// The parameterless constructor sets this to true, so content stays under the bar and is
		/// not shifted. The JNI handle constructor leaves it false.
		/// </summary>
		public bool OverlayMode { get; set; }
        public FrameLayout AdsContainer { get; set; }

		public BaseActionBarActivity(): base(){ OverlayMode = true; }
		public BaseActionBarActivity(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer): base(handle,transfer){}

		// Activity Life Cycle
        internal override void SetupWindow()
		{
            // Android only accepts window features requested before any content is set, so this
            // has to run before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            RequestedOrientation = ScreenOrientation.Portrait;
        }

        protected override void Initialize()
        {
            base.Initialize();
            if (_actionBarEnabled && ApplicationItem != null)
            {
                // The style's top margin is set to the bar height before the bar is built from
                // that same style.
                ApplicationItem.Style.ContentTopMargin = ActionBarHeight;
                InitActionBar();
                InitAdContainer();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Read before base.OnCreate so the flag is already set if Initialize or the
            // SetContentView overrides run during base creation; those overrides skip the wrapping
            // when the flag is false.
            _actionBarEnabled = Intent.GetBooleanExtra(ACTIONBAR_ENABLED_EXTRA, true);
            base.OnCreate(bundle);
            if (_actionBarEnabled)
            {
                CheckStatusBar();
            }
        }
            
		protected override void OnResume()
        {
			base.OnResume();
            if (_actionBarEnabled)
			{
                DisplayActionBar();
			}
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Screen-scoped actions registered through ActionsController are dropped whenever this
            // screen stops being in front.
            ActionsController.LeaveScope(ActionScope.Screen);
        }

        protected override void OnDestroy()
        {
			AMActionBar.Destroy();
			AMActionBar = null;
            base.OnDestroy();
		}

		internal void DisplayActionBar()
		{
            var parent = Parent as IActionBarActivity;
            // The bar is only restyled, with false rather than the true used at creation, when
            // this activity is nested in a parent IActionBarActivity that is not a
            // SlidingActivity.
            if (parent != null && !(parent is SlidingActivity))
			{
                AMActionBar.Style(ApplicationItem, false);
			}
		}

        private void OnActionBarShown()
        {
            // In overlay mode the content keeps its position and the bar draws over it. Otherwise
            // the content is pushed down by the full ActionBarHeight.
            if (!OverlayMode)
			{
				ContentView.SetMarginTop(ActionBarHeight);
			}
        }

        private void OnActionBarHidden()
        {
            if (!OverlayMode)
			{
                ContentView.SetMarginTop(0);
			}
        }

        internal void SetTitle(string title)
		{
            AMActionBar.NotDestroyed(a => a.SetTitle(title));
		}

		internal void ShowActionBar()
		{
            AMActionBar.NotDestroyed(a => a.Visibility = ViewStates.Visible);
            OnActionBarShown();
		}

		internal void HideActionBar()
		{
            AMActionBar.Visibility = ViewStates.Gone;
            OnActionBarHidden();
		}

        private void InitActionBar()
        {
			if (ApplicationItem != null)
			{
				// The bar is built from the item's style. The back and info buttons then depend on
				// whether the item is the main menu, so a main menu item gets only the info button
				// and any other item only the back button.
				AMActionBar = new AMActionBar(this, ApplicationItem.Style);
				AMActionBar.Style(ApplicationItem, true);
                SetupBackButton();
                SetupAppInfoButton();
			}
        }

        private void InitAdContainer()
        {
            // The container is given an id so that InjectAMActionBar can lay the content Above it
            // when ads are shown at the bottom. The params -1/-2 mean match the parent's width and
            // wrap the content's height.
            AdsContainer = new FrameLayout(this).GenerateId();
            var layoutParams = new RelativeLayout.LayoutParams(-1, -2);
            if ("top" == AdService.AdType())
            {
                // A top ad sits just under a 44-high bar, or at the very top when the bar is
                // disabled.
                layoutParams.TopMargin = _actionBarEnabled ? 44.Ios() : 0;
                layoutParams.AddRule(LayoutRules.AlignParentTop);
            }
            else
			{
                layoutParams.TopMargin = 0;
                layoutParams.AddRule(LayoutRules.AlignParentBottom);
            }
            AdsContainer.LayoutParameters = layoutParams;
        }

        public void SetupAppInfoButton()
        {
            if (ApplicationItem.IsMainMenu())
            {
				AMActionBar.AddInfoButton(InfoButtonClicked);
				// AppInfo is removed from the main menu's children. The info popup builds its
				// entries straight from AppInfo instead.
				ApplicationItem.Children.Remove(AppData.MitaDex.DreamApp.AppInfo);
			}
		}

        private void InfoButtonClicked()
        {
			DisplayInfoPopup();
        }

		private void DisplayInfoPopup()
		{
            // The popup gets one entry per AppInfo option, each opening that option's activity,
            // then Permissions, and Reload unless the runtime is in single-app mode.
            var options = SettingsBuilder.BuildOptionMenu(AppData.MitaDex.DreamApp.AppInfo);
            View target = AMActionBar.GetInfoButton();
            if (!target.IsDestroyed())
			{
                global::Android.Support.V7.Widget.PopupMenu popup = new global::Android.Support.V7.Widget.PopupMenu(this, target);
                // Each IMenuItem returned by Menu.Add is used as the key, so the click listener
                // can find the action for the exact item that was tapped.
                var actions = new Dictionary<IMenuItem, Action>();
				options.ForEach(option => actions[popup.Menu.Add(option.Caption)] = () => UIManager.StartActivity(option));
				actions[popup.Menu.Add(L.S["Permissions"])] = PermissionsManager.DisplayAppPermissionSettings;
				if (!RuntimeBase.Base.SingleAppMode)
                {
                    actions[popup.Menu.Add(L.S["Reload"])] = Runtime.RefreshApplication;
                }
				popup.SetOnMenuItemClickListener(new OnInfoMenuItemClickListener(actions));
				popup.Show();
			}
		}

        private void CheckStatusBar()
        {
            AMActionBar.NotDestroyed(a => a.CheckStatusBar());
        }

		protected virtual void SetupBackButton()
		{
			if (!ApplicationItem.IsMainMenu())
			{
				AMActionBar.AddBackButton(() => UIManager.Back(ApplicationItem, this), DWButtonType.BackButton);
			}
		}

        /// <summary>
        /// Settings is offered only when user registration is enabled for the app.
        /// </summary>
        internal static bool HasSettings => AppData.MitaDex.DreamApp.IsUserRegistrationEnabled;
        private void AddDefaultActions()
        {
            // These registrations run each time OnCreateOptionsMenu is called.
            if (!RuntimeBase.Base.SingleAppMode)
            {
                ActionsController.RegisterAction(L.S["Reload"], Resource.Drawable.ic_reload, (a) => Runtime.RefreshApplication(), ActionScope.App, null, ActionPosition.Menu);
            }
            if (HasSettings)
            {
                ActionsController.RegisterAction(L.S["Settings"], global::Android.Resource.Drawable.IcMenuPreferences, (a) => UIManager.OpenSettings(), ActionScope.App, null, ActionPosition.Auto);
            }
        }

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
            AddDefaultActions();
			ActionsController.Update(menu);
            return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// ActionsController gets the first chance to handle the item; only items it doesn't
			// handle fall through to the base activity.
			return ActionsController.OnActionSelected(item) || base.OnOptionsItemSelected(item);
		}

        /// <summary>
        /// Rebuilds the bar if it was destroyed, for example after OnDestroy or a later content
        /// change. It then stacks content, bar and ad container into a new RelativeLayout. Children
        /// added later draw on top, so the bar lies over the content, and OnActionBarShown then
        /// applies the margin when not in overlay mode.
        /// </summary>
        private View InjectAMActionBar(View view)
        {
			if(AMActionBar.IsDestroyed())
			{
				InitActionBar();
			}
			// Layout rules such as Above only exist on RelativeLayout.LayoutParams, and the cast
			// below needs that type. Any other params are replaced with match-parent in both
			// directions.
			if(null == view.LayoutParameters || !(view.LayoutParameters is RelativeLayout.LayoutParams))
            {
                view.LayoutParameters = new global::Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            }
			var params_ = (RelativeLayout.LayoutParams)view.LayoutParameters;
            if (AdService.IsAvailable)
			{
                if (AdsContainer.IsDestroyed())
				{
                    InitAdContainer();
				}
                // With bottom ads the content ends above the ad container instead of running
                // behind it. Top ads are already handled by ActionBarHeight.
                if ("bottom" == AdService.AdType())
                {
                    params_.AddRule(LayoutRules.Above, AdsContainer.Id);
                }
			}
			view.LayoutParameters = params_;
			RelativeLayout root = new RelativeLayout(this) { LayoutParameters = new RelativeLayout.LayoutParams(-1, -1) }; 
            // An Android view can have only one parent, so each view is detached from any earlier
            // wrapper before it is added here.
            root.AddView(view.RemoveFromParent());
            root.AddView(AMActionBar.RemoveFromParent());
			root.AddView(AdsContainer.RemoveFromParent());
			OnActionBarShown();
			return root;
        }

        private View InitContentView(View view)
        {
            // ContentView keeps the caller's unwrapped view, which is the one OnActionBarShown and
            // OnActionBarHidden shift. A null view is passed on unchanged.
            ContentView = view;
            if (view == null)
			{
                return null;
			}
            if (_actionBarEnabled)
			{
				view = InjectAMActionBar(view);
			}
            return view;
        }

        public override void SetContentView(View view)
        {
            base.SetContentView(InitContentView(view));
        }

        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            base.AddContentView(InitContentView(view), @params);
        }

        public override void SetContentView (View view, ViewGroup.LayoutParams @params)
        {
            base.SetContentView(InitContentView(view), @params);
        }

        /// <summary>
        /// Runs the action mapped to the tapped popup item and reports every click as handled.
        /// </summary>
        private class OnInfoMenuItemClickListener : Java.Lang.Object, global::Android.Support.V7.Widget.PopupMenu.IOnMenuItemClickListener
        {
            private Dictionary<IMenuItem, Action> _actions;

            internal OnInfoMenuItemClickListener(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer): base(handle,transfer){ }

            internal OnInfoMenuItemClickListener(Dictionary<IMenuItem, Action> actions)
            {
                _actions = actions;
            }

			[System.Reflection.Obfuscation(Exclude = true)]
            public bool OnMenuItemClick(IMenuItem item)
			{
                _actions[item].Dispatch();
                return true;
			}
        }
    }
}
