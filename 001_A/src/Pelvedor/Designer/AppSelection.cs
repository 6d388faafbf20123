/*
 * A list screen of the user's applications, filtered by tab into all, own, invited, demo,
 * published or recently installed, with action-bar controls for live view and, for Pelvedor users,
 * an environment switch. The constructor hooks the user's ApplicationsChanged event, which clears
 * the loading flag and refreshes. AMSetupControls restores the last tab from settings, sets the
 * filter and refreshes, and ApplicationList builds the rows for the current filter. Live view
 * connects or disconnects through AppData.RemoteViewer, driven by OnShow, StartApp, the toggle
 * button and HandleRemoteViewerState. Finish and OnDestroyView remove the event handlers.
 */
using System;
using MitaDex;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core.Base;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.UI;

namespace Pelvedor.Designer
{
    [WidgetLayout("Designer/Assets/AppSelection.xml")]
    [AMLayout(Pelvedor.Resource.Id.applicationSelectionLayout), AMRootID(Pelvedor.Resource.Id.appSelectionControls)]
    class AppSelection : AppSelectionDrawingNo
    {
        /// <summary>
        /// Current tab filter; only SetFilter assigns it, and ApplicationList switches on it.
        /// </summary>
        AppSelectionType selectionType;

        DWTabView tabs;
        /// <summary>
        /// Set once the user presses the live view toggle. After that AutoConnectLiveview does
        /// nothing, and a Connected state with no designer gets a delayed check instead of an
        /// immediate stop.
        /// </summary>
        bool userChoseLiveview;

        const int MENU_REFRESH_ID = 0;

        /// <summary>
        /// Tab tags are cast straight to this enum, so the integers here are the tag values; Recent
        /// is tag 100, the one removed for ordinary users.
        /// </summary>
        enum AppSelectionType : int
        {
            All = 0, Own = 1, Invited = 2, Demo = 3, Published = 4, Recent = 100
        }

        bool UserIsSupporter { get { return Session.Current.User.IsPelvedorSupporter; } }
        bool UserIsPelveDor { get { return Session.Current.User.IsPelvedorUser; } }
        /// <summary>
        /// True only for Pelvedor users whose lower-cased email address contains one of the listed
        /// substrings; false when the address is null.
        /// </summary>
        bool UserPrefersNameSort
        {
            get
            {
                return (UserIsPelveDor && Session.Current.User.EmailAddress != null &&
                    (Session.Current.User.EmailAddress.ToLower().Contains("jdoe") ||
                        Session.Current.User.EmailAddress.ToLower().Contains("abc@") ||
                        Session.Current.User.EmailAddress.ToLower().Contains("mlee")));
            }
        }

        /// <summary>
        /// Without a logged-in user nothing is hooked and the defaults stay. Otherwise the loading
        /// flag is copied from the user so an in-flight fetch shows the indicator, and names are
        /// sorted for non-Pelvedor users or those matching UserPrefersNameSort.
        /// </summary>
        public AppSelection()
        {
            if (Session.Current.User != null)
            {
                isLoading = Session.Current.User.IsLoadingAppList;
                Session.Current.User.ApplicationsChanged += ApplicationListChanged;
                RefreshOnAppear = false;
                if (!UserIsPelveDor && ApplicationItem != null)
                    ApplicationItem.Caption = "App Previewer";
                sortByName = !UserIsPelveDor || UserPrefersNameSort;
            }
        }

        void ApplicationListChanged(object sender, EventArgs e)
        {
            isLoading = false;
            // The refresh goes through UIManager.Execute so list updates run on the UI thread.
            UIManager.Execute(() => Refresh());
        }

        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            // Errors while wiring the tabs are logged rather than thrown, so the filter selection
            // below still runs.
            try
            {
                if (isLoading)
                    ShowActivityIndicator();

                list.PullToRefreshHandler = UpdateApplist;
                tabs = FindControl<DWTabView>("tabs");
                tabs.ValueChanged += (object sender, EventArgs e) =>
                {
                    // The chosen tag is saved so the next setup restores the same tab.
                    SystemInfo.SaveSetting("tabsSelectionPreviewer", tabs.Tags[tabs.SelectedIndex]);
                    SetFilter((AppSelectionType)tabs.Tags[tabs.SelectedIndex]);
                    Refresh();
                };

                // Only Pelvedor users and supporters keep the Recent tab.
                if (!UserIsPelveDor && !UserIsSupporter)
                {
                    var i = tabs.Tags.IndexOf(100);
                    if (i >= 0)
                        tabs.RemoveTab(i);
                }
                AddActions();

            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            if (tabs != null)
            {
                // Tag 1 (Own) is the fallback. A saved tag that is no longer present, such as 100
                // after Recent was removed, leaves the control's current selection in place.
                var lastFilter = SystemInfo.LoadSetting("tabsSelectionPreviewer").TryParsIntDefault(1);
                var i = tabs.Tags.IndexOf(lastFilter);
                if (i >= 0)
                    tabs.SelectedIndex = i;
                SetFilter((AppSelectionType)tabs.Tags[tabs.SelectedIndex]);
            }
            else
                SetFilter(AppSelectionType.Own);
            Refresh();

        }

        /// <summary>
        /// Only the Recent filter turns RefreshOnAppear on; the empty text is updated because it
        /// depends on the filter.
        /// </summary>
        void SetFilter(AppSelectionType filter)
        {
            selectionType = filter;
            RefreshOnAppear = (selectionType == AppSelectionType.Recent);
            UpdateEmptyViewText();
        }

        /// <summary>
        /// Pull-to-refresh handler. On the MitaDex task runner it validates again, by email and
        /// password for Pelvedor users and by user id otherwise, and replaces the user's
        /// application list only when a non-null list comes back.
        /// </summary>
        void UpdateApplist()
        {
            if (Session.Current.User != null)
                AppData.MitaDex.StartTask((prgs, state) =>
                {
                    var list = Session.Current.User.UserType == UserType.PelvedorUser ?
                        AppData.MitaDex.LoginManager.ValidateAndUpdate(Session.Current.User.EmailAddress, Session.Current.User.Password) :
                        AppData.MitaDex.LoginManager.ValidateAndUpdate(Session.Current.User.Id);
                    if (list != null)
                        Session.Current.User.Applications = list;
                }, null, null, 1, 0);
        }

        /// <summary>
        /// Loading text wins, then the search "no results" text; otherwise only the Invited filter
        /// shows a message. A disposed list control is left alone.
        /// </summary>
        protected override void UpdateEmptyViewText()
        {
            string txt;
            if (isLoading)
                txt = L.S["Loading..."];
            else if (!IsSearching)
            {
                if (selectionType == AppSelectionType.Invited)
                    txt = L.S["No apps have been shared with you yet."];
                else
                    txt = string.Empty;
            }
            else
                txt = L.S["No results found."];

            if (!list.IsDisposed())
                list.EmptyViewText = txt;
        }

        /// <summary>
        /// Returns a new list in every case, empty when there is no user or application list.
        /// Invited means neither owned nor demo. Recent takes the resolved IApplicationService's
        /// installed apps, skipping one fixed key, with ApplicationInfo.Empty inserted as the first
        /// row. All and any unlisted filter return every application.
        /// </summary>
        protected override List<ApplicationInfo> ApplicationList()
        {
            if (Session.Current.User != null && Session.Current.User.Applications != null)
            {
                var allApps = new List<ApplicationInfo>();

                switch (selectionType)
                {
                    case AppSelectionType.Own: allApps = Session.Current.User.GetOwnApplications(); break;
                    case AppSelectionType.Invited: allApps = Session.Current.User.Applications.Where(app => app.IsOwner == false && app.IsDemo == false).ToList(); break;
                    case AppSelectionType.Demo: allApps = Session.Current.User.Applications.Where(app => app.IsDemo).ToList(); break;
                    case AppSelectionType.Published: allApps = Session.Current.User.Applications.Where(app => app.IsLive).ToList(); break;
                    case AppSelectionType.Recent:
                        var s = ServiceLocator.Default.Resolve<IApplicationService>();
                        if (s != null && s.InstalledApplications != null)
                        {
                            allApps = s.InstalledApplications.Where(kvp => kvp.Key != "1000AB").Select(kvp => kvp.Value).ToList();
                            if (allApps != null)
                                allApps.Insert(0, ApplicationInfo.Empty);
                        }
                        break;
                    default: allApps = Session.Current.User.Applications.ToList(); break;
                }

                if (allApps == null)
                    return new List<ApplicationInfo>();

                return allApps.ToList();
            }
            else
                return new List<ApplicationInfo>();
        }

        public override void Finish()
        {
            base.Finish();
            Session.Current.User.ApplicationsChanged -= ApplicationListChanged;
        }

        /// <summary>
        /// Disconnects live view before the base class starts the app, unless auto-connect is off
        /// or the user took manual control.
        /// </summary>
        public override void StartApp(ApplicationInfo app)
        {
            AutoConnectLiveview(false);
            base.StartApp(app);
        }

        /// <summary>
        /// No-op when the user's auto-connect flag is off or the user has used the toggle.
        /// </summary>
        internal void AutoConnectLiveview(bool setting)
        {
            if (!AMUser.Current.LiveViewAutoConnect) return;

            if (userChoseLiveview) return;

            StartStopLiveview(setting);
        }

        void StartStopLiveview(bool setting)
        {
            // Requesting the state the viewer already has returns at once; for example, asking to
            // start while Connected does nothing.
            if (setting == AppData.RemoteViewer.Connected) return;
             
            if (setting)
                AppData.RemoteViewer.StartWithUser(Session.Current.User);
            else
                AppData.RemoteViewer.Stop(true);

            UpdateControls();
        }

        /// <summary>
        /// Device-level override kept as a string setting. It reads null when never set, so
        /// ShouldAutoConnectLiveView falls back to the user's flag. Assigning null stores an empty
        /// string (Nullable ToString), which reads back as null again.
        /// </summary>
        protected bool? OverrideAutoConnectLiveView
        {
            get
            {
                var setting = SystemInfo.LoadSetting("autoConnectLiveView");
                if (string.IsNullOrEmpty(setting))
                    return null;
                return setting.DBBool();
            }
            set
            {
                SystemInfo.SaveSetting("autoConnectLiveView", value.ToString());
            }
        }

        protected bool ShouldAutoConnectLiveView { get { return OverrideAutoConnectLiveView ?? AMUser.Current.LiveViewAutoConnect; } }

        /// <summary>
        /// Records manual control both locally and in the session, then flips the connection.
        /// </summary>
        void ToggleLiveView(object sender, EventArgs e)
        {
            userChoseLiveview = true;
            Session.Current["user.choseliveview"] = userChoseLiveview;
            StartStopLiveview(!AppData.RemoteViewer.Connected);
        }

        void UpdateControls()
        {
        }

        /// <summary>
        /// The host activity must be a BaseActionBarActivity; the cast throws otherwise.
        /// </summary>
        AMActionBar actionbar { get { return ((BaseActionBarActivity)Activity).AMActionBar; } }

        /// <summary>
        /// The StateChanged handler is removed before being added, so repeated shows add only one
        /// subscription from here. If a DreamApp is pending, a live connection is dropped with a
        /// notice. Otherwise the user's flag is forced on, so the override alone decides: an
        /// override of false means no connect. DreamApp is then cleared, and exceptions are
        /// swallowed so the toggle state still syncs.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            KnownApplicationsListActivity.IsLoadingApp = false;

            AppData.RemoteViewer.StateChanged -= HandleRemoteViewerState;
            AppData.RemoteViewer.StateChanged += HandleRemoteViewerState;

            try
            {
                if ((AppData.MitaDex.DreamApp ?? ApplicationInfo.Empty) != ApplicationInfo.Empty)
                {
                    if (AppData.RemoteViewer.Connected)
                    {
                        AppData.RemoteViewer.Stop(false);
                        RunOnUiThread(() => Toast.MakeText(Activity, "Your phone is now in manual mode and disconnected. Press this button to reconnect.", ToastLength.Long).Show());
                    }
                }
                else
                {
                    AMUser.Current.LiveViewAutoConnect = true;
                    if (ShouldAutoConnectLiveView)
                    {
                        AutoConnectLiveview(true);
                    }
                }
                AppData.MitaDex.DreamApp = ApplicationInfo.Empty;

            }
            catch { }

            UpdateControlsInternal();
        }

        /// <summary>
        /// Stops reacting to viewer state while the screen is hidden.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            AppData.RemoteViewer.StateChanged -= HandleRemoteViewerState;
            actionbar.HideProgressBar();
        }

        void HandleApplicationLaunched(ApplicationInfo obj)
        {
			Runtime.Instance.ApplicationLaunched -= HandleApplicationLaunched;
            Finish();
        }

        ToggleButton toggleLiveView;

        /// <summary>
        /// Sizes are dp converted to pixels with rounding. At density 2.0 padding is 4 px and
        /// height 68 px, and the width keeps the liveview_toggle drawable's aspect ratio, so a
        /// 120x60 drawable gives 136 px.
        /// </summary>
        ToggleButton CreateLiveViewToggle()
        {
            var density = Resources.DisplayMetrics.Density;
            var button = new ToggleButton(Activity);
            button.SetBackgroundDrawable(ImageHandler.GetResourceDrawable(Resource.Drawable.btn_liveview));
            button.TextOn = string.Empty;
            button.TextOff = string.Empty;
            button.Checked = false;

            var p = (int)(2 * density + 0.5f);
            button.SetPadding(p, 0, p, 0);
            var height = (int)(34 * density + 0.5f);
            var drawable = Resources.GetDrawable(Resource.Drawable.liveview_toggle);
            var width = (int)(drawable.IntrinsicWidth * (float)height / drawable.IntrinsicHeight);
            button.LayoutParameters = new LinearLayout.LayoutParams(width, height) { Gravity = GravityFlags.CenterVertical };

            button.Click += ToggleLiveView;
            toggleLiveView = button;

            return button;
        }

        CheckBox chkBox;

        /// <summary>
        /// Adds a Pelvedor-only menu item. It opens a dialog with one button per environment, the
        /// current one in bold, and a checkbox that writes the device auto-connect override.
        /// </summary>
        void AddTandWiel()
        {
            actionbar.AddAction(new DelegateAction(() =>
            {
                var ll = new LinearLayout(Activity);
                ll.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                ll.Orientation = global::Android.Widget.Orientation.Vertical;
                ll.SetPadding(16);

                chkBox = new CheckBox(Activity);
                chkBox.Checked = ShouldAutoConnectLiveView;
                chkBox.Text = L.S["Auto connect live view"];
                chkBox.CheckedChange += (s, e) => OverrideAutoConnectLiveView = (s as CheckBox).Checked;
                chkBox.SetMarginTop(20);

                var btnDevEnv = AddEnvironmentButton(L.S["Development"], AMEnvironment.Development, Activity);
                var btnTestEnv = AddEnvironmentButton(L.S["Test"], AMEnvironment.Test, Activity);
                var btnAcceptEnv = AddEnvironmentButton(L.S["Accept"], AMEnvironment.Accept, Activity);
                var btnProdEnv = AddEnvironmentButton(L.S["Production"], AMEnvironment.Production, Activity);

                ll.AddViews(btnDevEnv, btnTestEnv, btnAcceptEnv, btnProdEnv, chkBox);

                // The dialog is built on the activity.
                using (var builder = new AlertDialog.Builder(Activity))
                {
                    builder.SetTitle(AppData.Environment.ToString())
                        .SetView(ll)
                        .SetMessage("Select new environment")
                        .SetCancelable(true);
                    // Kept in a field so each environment button's handler can dismiss it before
                    // switching.
                    avEnvironmentSwitch = builder.Create();
                }

                avEnvironmentSwitch.Show();
            }, Resource.Drawable.btn_actionbar_menuitem),
            true, GravityFlags.CenterVertical);
        }

        AlertDialog avEnvironmentSwitch;
        Button switchEnvironmentButton;
        EventHandler environmentSwitchHandler;

        /// <summary>
        /// Each call overwrites switchEnvironmentButton and environmentSwitchHandler, so once the
        /// dialog is built they refer to the last button created. Each handler captures its own
        /// env.
        /// </summary>
        Button AddEnvironmentButton(string text, AMEnvironment env, Context context)
        {
            switchEnvironmentButton = new Button(context);
            switchEnvironmentButton.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            switchEnvironmentButton.Text = text;
            if (AppData.Environment == env)
                switchEnvironmentButton.SetDesignerFont(TypefaceStyle.Bold);
            environmentSwitchHandler = (s, e) =>
            {
                avEnvironmentSwitch.Dismiss();
                SetEnvironment(env);
            };
            switchEnvironmentButton.Click += environmentSwitchHandler;
            return switchEnvironmentButton;
        }

        void AddActions()
        {
            if (UserIsPelveDor)
                AddTandWiel();

            // StateChanged is hooked before the live-view check, so viewer states are handled even
            // for users who get no toggle.
            AppData.RemoteViewer.StateChanged += HandleRemoteViewerState;
            if (Session.Current.User == null || !Session.Current.User.LiveViewEnabled)
                return;

            var customButtonView = CreateLiveViewToggle();

            actionbar.AddCustomButtonView("liveview", customButtonView);
            UpdateControls();
        }

        void RunOnUiThread(Action a)
        {
            UIManager.Execute(a);
        }

        LiveViewConnectDialog liveviewDialog;

        PulseTimer delayedConnectDesignerMessage;

        /// <summary>
        /// Reacts by the number of available designers. With none on a plain Connected state, the
        /// connection drops at once unless the user chose live view. In that case a check runs
        /// after 4000 ms and stops only if no designer has appeared and no DreamApp is pending.
        /// With one designer a toast confirms the connection. With more, one LiveViewConnectDialog
        /// is shown, and its field is cleared on dismiss so a later state can show another.
        /// Disconnected is only logged.
        /// </summary>
        void HandleRemoteViewerState(int state)
        {
            var s = (RemoteViewerBase.ConnectionState)state;
            switch (s)
            {
                case RemoteViewerBase.ConnectionState.Initializing:
                case RemoteViewerBase.ConnectionState.Connecting:
                case RemoteViewerBase.ConnectionState.Connected:
                case RemoteViewerBase.ConnectionState.DesignerPresent:
                    switch (AppData.RemoteViewer.AvailableDesigners.Items.Count)
                    {
                        case 0:
                            if (s == RemoteViewerBase.ConnectionState.Connected)
                            {
                                if (!userChoseLiveview)
                                    AppData.RemoteViewer.Stop(false);
                                else
                                {
                                    Log.Trace("Liveview -> 0 designer, dropping connection after 2 sec");
                                    delayedConnectDesignerMessage = PulseTimerManager.CreateDelayedAction(TimeSpan.FromMilliseconds(4000), () =>
                                    {
                                        if ((AppData.MitaDex.DreamApp ?? ApplicationInfo.Empty) != ApplicationInfo.Empty)
                                            return;
                                        if (AppData.RemoteViewer.AvailableDesigners.Items.Count != 0)
                                            return;

                                        AppData.RemoteViewer.Stop(false);
                                        RunOnUiThread(() => Toast.MakeText(Activity, string.Format("You need to connect in your browser as: {0}", AMUser.Current.EmailAddress), ToastLength.Long).Show());
                                    });
                                }
                            }
                            break;
                        case 1:
                            Log.Trace("Liveview -> 1 designer");
                            RunOnUiThread(() => Toast.MakeText(Activity, "Your app is now automagically connected to your browser.", ToastLength.Long).Show());
                            break;
                        default:
                            Log.Trace("Liveview -> {0} designers, show popup window", AppData.RemoteViewer.AvailableDesigners.Items.Count);
                            RunOnUiThread(() =>
                            {
                                if (liveviewDialog == null)
                                {
                                    liveviewDialog = new LiveViewConnectDialog(Activity);
                                    liveviewDialog.DismissEvent += (sender, e) => liveviewDialog = null;
                                    liveviewDialog.Show();
                                }
                            });
                            break;
                    }
                    break;
                case RemoteViewerBase.ConnectionState.Disconnected:
                    Log.Trace("Liveview -> Connection lost");
                    break;
            }

            UpdateControls();
        }

        /// <summary>
        /// Syncs the toggle with the viewer's connection; no-op before the toggle exists.
        /// </summary>
        void UpdateControlsInternal()
        {
            if (toggleLiveView == null) return;

            toggleLiveView.Checked = AppData.RemoteViewer.Connected;
        }

        /// <summary>
        /// Detaches the handlers attached to the checkbox, toggle and last environment button
        /// before the base teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            chkBox.NotDisposed(cb => cb.UnwireEvents());
            toggleLiveView.NotDisposed(b => b.Click -= ToggleLiveView);
            switchEnvironmentButton.NotDisposed(b => b.Click -= environmentSwitchHandler);
            base.OnDestroyView();
        }
    }
}
