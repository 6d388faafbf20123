/*
 * Lays out a page as a RelativeLayout that holds the caller's content, a custom action bar and an
 * ads container. The ActionBarEnabledExtra intent flag, which defaults to true, decides whether
 * the bar is built, whether content is wrapped, and whether the bar is refreshed on resume. Every
 * SetContentView and AddContentView overload passes through PrepareContentView, which records the
 * unwrapped view as ContentView. Root pages get an info button that opens a popup menu, and the
 * options menu adds app-level Close and User Account entries.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

namespace Pelvedor
{
	 
    [Activity (WindowSoftInputMode=SoftInput.AdjustResize | SoftInput.StateHidden, ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]

	internal class PatternActivity : BaseAndroidActivity, IPatternActivity
    {
		/// <summary>
		/// Intent extra key for the action-bar flag. When the extra is absent, the bar is enabled.
		/// </summary>
		public const string ActionBarEnabledExtra = "actionbar_enabled";

		protected bool actionBarEnabled;
		AMActionBar _pelveDorActionBar;

		public PatternActivity ()
		{
			// Only this constructor turns overlay mode on. The JNI constructor leaves it false,
			// which means content is pushed down by ActionBarHeight.
			OverlayMode = true;
		}

		public PatternActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		internal int ActionBarHeight {
			get {
				// The base value is 94 when ads sit at the top and 44 otherwise, and it is passed
				// through AndroidExtensions.Ios before use.
				return AndroidExtensions.Ios (AdPositions.Top == AdsManager.GetAdPosition (null) ? 94 : 44);
			}
		}

		public View ContentView { get; private set; }

		public bool OverlayMode { get; set; }

		public FrameLayout AdsContainer { get; set; }

		public AMActionBar AMActionBar {
			get { return _pelveDorActionBar; }
			private set { _pelveDorActionBar = value; }
		}

		internal static bool UserRegistrationEnabled {
			get {
				return MitaDexsGlobal.MitaDex.Application.IsUserRegistrationEnabled;
			}
		}

		internal override void RequestFeatures ()
		{
			var requestResult = RequestWindowFeature (WindowFeatures.NoTitle);
			RequestedOrientation = ScreenOrientation.Portrait;
		}

		/// <summary>
		/// Runs inside base.OnCreate. The height is stored in ActionBarSettings before
		/// CreateActionBar, so the bar is built with it, and the ads container is created only
		/// alongside the bar.
		/// </summary>
		protected override void Init ()
		{
			base.Init ();
			if (actionBarEnabled) {
				if (ApplicationItem != null) {
					ApplicationItem.ActionBarSettings.Height = ActionBarHeight;
					CreateActionBar ();
					CreateAdsContainer ();
				}
			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			// The flag must be read before base.OnCreate because Init, which base.OnCreate calls,
			// depends on it.
			actionBarEnabled = Intent.GetBooleanExtra (ActionBarEnabledExtra, true);
			base.OnCreate (bundle);
			if (actionBarEnabled) {
				InitActionBar ();
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			if (actionBarEnabled) {
				RefreshActionBar ();
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			OptionsMenuManager.ClearItems (OptionsMenuScope.Page);
		}

		protected override void OnDestroy ()
		{
			// The action bar is torn down before the base class clears its own state.
			AndroidExtensions.Destroy (AMActionBar);
			AMActionBar = null;
			base.OnDestroy ();
		}

		internal void RefreshActionBar ()
		{
			// The bar is repopulated only when a parent activity implements IPatternActivity but
			// not IHostActivity. A standalone activity, whose Parent is null, is not refreshed.
			var parentActivity = Parent as IPatternActivity;
			if (parentActivity != null) {
				if (!(parentActivity is IHostActivity)) {
					AMActionBar.Populate (ApplicationItem, false);
				}
			}
		}

		private void ApplyActionBarOffset ()
		{
			// In overlay mode the content stays under the bar, so the margin changes only when
			// overlay mode is off.
			if (!OverlayMode) {
				ContentView.SetTopMargin (ActionBarHeight);
			}
		}

		private void RemoveActionBarOffset ()
		{
			if (!OverlayMode) {
				ContentView.SetTopMargin (0);
			}
		}

		internal void SetActionBarTitle (string title)
		{
			AMActionBar.NotDestroyed<AMActionBar, AMActionBar> (actionBar => actionBar.SetTitle (title));
		}

		internal void ShowActionBar ()
		{
			AMActionBar.NotDestroyed<AMActionBar, ViewStates> (actionBar => actionBar.Visibility = ViewStates.Visible);
			ApplyActionBarOffset ();
		}

		internal void HideActionBar ()
		{
			AMActionBar.Visibility = ViewStates.Gone;
			RemoveActionBarOffset ();
		}

		private void CreateActionBar ()
		{
			if (ApplicationItem != null) {
				AMActionBar = new AMActionBar (this, ApplicationItem.ActionBarSettings);
				AMActionBar.Populate (ApplicationItem, true);
				AddBackButtonIfNeeded ();
				AddInfoButtonIfNeeded ();
			}
		}

		private void CreateAdsContainer ()
		{
			// GenerateId gives the container an id, which WrapWithActionBar needs for its
			// LayoutRules.Above rule.
			AdsContainer = new FrameLayout (this).GenerateId (false) as FrameLayout;
			var layoutParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			if (AdPositions.Top == AdsManager.GetAdPosition (null)) {
				// At the top, ads are placed below the bar's 44-unit height when the bar is
				// enabled. At the bottom, they align to the parent's bottom with no margin.
				layoutParams.TopMargin = actionBarEnabled ? AndroidExtensions.Ios (44) : 0;
				layoutParams.AddRule (LayoutRules.AlignParentTop);
			} else {
				layoutParams.TopMargin = 0;
				layoutParams.AddRule (LayoutRules.AlignParentBottom);
			}
			AdsContainer.LayoutParameters = layoutParams;
		}

		public void AddInfoButtonIfNeeded ()
		{
			// On root pages the app-info child is removed from Children, so it is reached only
			// through the info menu.
			if (ApplicationItem.IsRootItem ()) {
				AMActionBar.AddInfoButton (OnInfoButtonClicked);
				ApplicationItem.Children.Remove (MitaDexsGlobal.MitaDex.Application.AppInfo);
			}
		}

		private void OnInfoButtonClicked ()
		{
			ShowInfoMenu ();
		}

		private void ShowInfoMenu ()
		{
			// Each settings item becomes a menu entry that navigates to it. Permission Settings is
			// always added, and Close App is added unless the app is in single-app mode.
			List<MitaDex> settingsItems = SettingsBuilder.BuildSettingsItems (MitaDexsGlobal.MitaDex.Application.AppInfo);
			View anchor = AMActionBar.GetInfoButtonView ();
			if (!anchor.IsDestroyed ()) {
				var popupMenu = new PopupMenu (this, anchor);
				var actions = new Dictionary<IMenuItem, Action> ();
				foreach (var settingsItem in settingsItems) {
					// Copied into a local so each lambda captures its own entry.
					var menuEntry = settingsItem;
					// Menu.Add returns the IMenuItem used as the dictionary key, which
					// MenuItemClickListener later looks up on click.
					actions[popupMenu.Menu.Add (menuEntry.Caption)] = () => BaseAppActivity.Navigate (menuEntry, null, null);
				}
				actions[popupMenu.Menu.Add (Localization.Strings[LocalizationKeys.PermissionSettings])] = PermissionsManager.DisplayAppPermissionSettings;
				if (!ApplicationConfiguration.Current.SingleAppMode) {
					actions[popupMenu.Menu.Add (Localization.Strings[LocalizationKeys.CloseApp])] = BaseApp.CloseApp;
				}
				popupMenu.SetOnMenuItemClickListener (new MenuItemClickListener (actions));
				popupMenu.Show ();
			}
		}

		[System.Obsolete ("Moving to Android ActionBar V7, check ACTIONBAR build flag")]
		private void InitActionBar()
		{
			AMActionBar.NotDestroyed (actionBar => actionBar.CheckStatusBar ());
		}

		protected virtual void AddBackButtonIfNeeded ()
		{
			// Root pages have nowhere to go back to, so they get no back button.
			if (!ApplicationItem.IsRootItem ()) {
				AMActionBar.AddBackButton (NavigateBack, DWButtonType.BackButton);
			}
		}

		private void AddOptionsMenuItems ()
		{
			// The entries are added in application scope. Close goes to the overflow unless the
			// app is in single-app mode, and User Account goes to the toolbar when user
			// registration is enabled.
			if (!ApplicationConfiguration.Current.SingleAppMode) {
				string closeTitle = Localization.Strings[LocalizationKeys.CloseApp];
				int closeIcon = 2130837651;
				OptionsMenuManager.AddItem (closeTitle, closeIcon, menuItem => BaseApp.CloseApp (), OptionsMenuScope.Application, null, MenuItemPlacement.Overflow);
			}
			if (UserRegistrationEnabled) {
				string accountTitle = Localization.Strings[LocalizationKeys.UserAccount];
				int accountIcon = 17301577;
				OptionsMenuManager.AddItem (accountTitle, accountIcon, menuItem => BaseAppActivity.ShowUserAccount (), OptionsMenuScope.Application, null, MenuItemPlacement.Toolbar);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			// App-level items are added before the manager fills the menu, so they appear
			// alongside any items already registered.
			AddOptionsMenuItems ();
			OptionsMenuManager.PopulateMenu (menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The options manager handles the item first, and the base class sees it only if the
			// manager declines.
			if (!OptionsMenuManager.HandleItemSelected (item)) {
				return base.OnOptionsItemSelected (item);
			}
			return true;
		}

		private View WrapWithActionBar (View view)
		{
			// A destroyed bar is rebuilt, so wrapping still works after the bar has been torn
			// down.
			if (AMActionBar.IsDestroyed ()) {
				CreateActionBar ();
			}
			if (view.LayoutParameters == null || !(view.LayoutParameters is RelativeLayout.LayoutParams)) {
				// The content must have RelativeLayout params to accept the Above rule, so any
				// other params type is replaced with match-parent on both axes.
				view.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			}
			var layoutParams = view.LayoutParameters as RelativeLayout.LayoutParams;
			if (AdsManager.AdsEnabled) {
				if (AdsContainer.IsDestroyed ()) {
					CreateAdsContainer ();
				}
				// With bottom ads, the content ends above the ads container instead of being
				// covered by it.
				if (AdPositions.Bottom == AdsManager.GetAdPosition (null)) {
					layoutParams.AddRule (LayoutRules.Above, AdsContainer.Id);
				}
			}
			view.LayoutParameters = layoutParams;
			var container = new RelativeLayout (this);
			container.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// Each child is detached first, so it can be re-added to a new container. Later
			// children draw on top, so the bar and ads overlay the content.
			container.AddView (view.RemoveFromParent ());
			container.AddView (AMActionBar.RemoveFromParent ());
			container.AddView (AdsContainer.RemoveFromParent ());
			ApplyActionBarOffset ();
			return container;
		}

		private View PrepareContentView (View view)
		{
			// ContentView keeps the unwrapped view, so top-margin changes apply to the content and
			// not to the container. A null view passes through unchanged.
			ContentView = view;
			if (view == null) {
				return null;
			}
			if (actionBarEnabled) {
				view = WrapWithActionBar (view);
			}
			return view;
		}

		public override void SetContentView (View view)
		{
			// The wrapped container reaches BaseAndroidActivity, which holds it by a weak
			// reference.
			base.SetContentView (PrepareContentView (view));
		}

		public override void AddContentView (View view, ViewGroup.LayoutParams @params)
		{
			base.AddContentView (PrepareContentView (view), @params);
		}

		public override void SetContentView (View view, ViewGroup.LayoutParams @params)
		{
			base.SetContentView (PrepareContentView (view), @params);
		}

		private void NavigateBack ()
		{
			// Passes true, unlike the hardware back key in the base class, which passes false.
			BaseAppActivity.GoBack (ApplicationItem, this, true);
		}

		private sealed class MenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
		{
			private Dictionary<IMenuItem, Action> actions;

			internal MenuItemClickListener (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
			{
			}

			internal MenuItemClickListener (Dictionary<IMenuItem, Action> actions)
			{
				this.actions = actions;
			}

			/// <summary>
			/// Runs the mapped action through SafeAction.Run and always reports the click as
			/// handled.
			/// </summary>
			public bool OnMenuItemClick (IMenuItem item)
			{
				SafeAction.Run (actions[item]);
				return true;
			}
		}
    }
}
