/*
 * Lists the applications installed for the current environment, most recently started first, and
 * launches, deletes or adds them. Each resume rebinds the list from the application service,
 * unless the static ResumeToKnownApplications flag redirects to the known applications list.
 * Tapping a row asks the runtime to start the app and opens LoadAppActivity; the runtime's
 * ApplicationLaunched event then finishes this screen. When environment switching is allowed, a
 * tab strip in the list header lets the user pick an environment, which switches it and closes the
 * app.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    class InstalledAppsActivity : BaseDesignerListActivity<ApplicationInfo, RelativeLayout, AppViewHolder<ApplicationInfo>>
    {
        private Button btnStartApp;
        private Button btnLogin;
        private TextView tvPelveDorText;
        private TextView tvEnvironment;
        private IApplicationService applicationService;
        private View header;
        private TabPageIndicator mIndicator;
        private bool _loadingApp = false;

        /// <summary>
        /// The order of this array defines tab indices: tab i shows environments[i], and the
        /// current environment is selected by its index here.
        /// </summary>
        private static readonly AMEnvironment[] environments = 
            {
                AMEnvironment.Development, 
                AMEnvironment.Accept, 
                AMEnvironment.Production
            };

        /// <summary>
        /// One-shot flag read in OnResume. When set, it is cleared and the activity opens
        /// KnownApplicationsListActivity instead of rebinding.
        /// </summary>
        public static bool ResumeToKnownApplications
        {
            get;
            set;
        }

        /// <summary>
        /// Rows take the name as title, the last start time as subtitle and Icon as the image.
        /// Sorting on LastStarted descending puts the most recently started app first.
        /// </summary>
        public InstalledAppsActivity()
            : base(
                item => item.Name,
                item => item.LastStarted.ToString(),
                item => item.Icon,
                null,
                null,
                item => item.Name,
                null,
                Resource.Drawable.designer_background,
                Resource.Drawable.list_item_small_image,
                Resource.Layout.installedapps,
                Resource.Layout.list_item_small_image_view,
                Resource.Drawable.drawable_doublelist_background
                ) {

                    this.OrderBy = app => app.LastStarted;
                    this.SortDirection = SortDirection.Descending;
                    applicationService = ServiceLocator.Default.Resolve<IApplicationService>();

                }

        public InstalledAppsActivity(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership) { }

        private void BindInstalledApps()
        {
            OverrideIsEmpty = true; //Disable TextView IsEmpty

            // SetData must precede BindData, which renders whatever was set. Values are read from
            // the service on every call, so each rebind reflects the service's current dictionary.
            this.SetData((this.applicationService.InstalledApplications.Values.ToList()) ?? new System.Collections.Generic.List<ApplicationInfo>());
            this.BindData();
        }


        protected override void Initialize()
        {
            base.Initialize();
            btnLogin = this.FindView<Button>(Resource.Id.btnLogin);

            // The header is inflated with the list as parent for its layout parameters but is not
            // attached. AddHeaderView at the end of this method adds it as the first list row.
            header = (LayoutInflater.FromContext(this).Inflate(Resource.Layout.designer_installedapps_header, listview, false));
            btnStartApp = header.FindViewById<Button>(Resource.Id.btnStartApp);
            btnStartApp.Click += this.HandleStartAppButtonClick;
            btnLogin.Click += this.HandleLoginButtonClick;
            tvPelveDorText = header.FindViewById<TextView>(Resource.Id.scanDescription);
            tvEnvironment = header.FindViewById<TextView>(Resource.Id.tvEnvironment);

            mIndicator = header.FindViewById<TabPageIndicator>(Resource.Id.titles);
            mIndicator.layoutTab = Resource.Layout.pagetabindicator;

            if (AppData.CanSwitchEnviroment)
            {
                tvPelveDorText.Visibility = ViewStates.Gone;
                tvEnvironment.Visibility = ViewStates.Gone;
                mIndicator.Visibility = ViewStates.Visible;
                for (int i = 0; i < environments.Count(); i++)
                {
                    mIndicator.AddTab(i, GetEnvironmentLabel(environments[i]));
                }
                // The handler is attached before SetCurrentItem, so if selecting the initial tab
                // raises OnTabChanged, SwitchEnvironment sees the unchanged environment and does
                // nothing. IndexOf returns -1 when AppData.Environment is not in the array.
                mIndicator.OnTabChanged += this.SwitchEnvironment;
                mIndicator.SetCurrentItem(System.Array.IndexOf(environments, AppData.Environment));
            }
            else
            {
                tvPelveDorText.Visibility = ViewStates.Visible;
                tvEnvironment.Visibility = ViewStates.Visible;
                mIndicator.Visibility = ViewStates.Gone;
            }

            listview.AddHeaderView(header);
            // Finishes this list once any application has launched; the handler removes itself.
            Runtime.Instance.ApplicationLaunched += HandleApplicationLaunched;
        }

        /// <summary>
        /// Development is looked up under the key "Dev"; every other environment uses its enum
        /// name, for example Accept looks up "Accept".
        /// </summary>
        private string GetEnvironmentLabel(AMEnvironment env)
        {
            if (env == AMEnvironment.Development)
            {
                return L.S["Dev"];
            }
            else
            {
                return L.S[env.ToString()];
            }
        }

        private void SwitchEnvironment(int idx)
        {
            // Picking the already active environment is ignored. For a different one, the handler
            // first detaches itself so further tab changes cannot start another switch, then turns
            // off the transition animation, switches the environment and closes the app.
            if (AppData.Environment != environments[idx])
            {
                mIndicator.OnTabChanged -= this.SwitchEnvironment;
                this.OverridePendingTransition(0, 0);
                MitaDexManager.SwitchEnvironment(environments[idx]);
                Runtime.CloseApp();
            }
        }

        private void HandleLoginButtonClick(object sender, EventArgs e)
        {
            this.StartActivity(new Intent(this, typeof(LoginActivity)));
        }

        private void HandleStartAppButtonClick(object sender, EventArgs e)
        {
            // manual insert
            this.StartActivity(new Intent(this, typeof(DrawingNumberActivity)));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetActionBarTitle("Designer");
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Update checks are skipped in single app mode. The callback receives the download
            // URL, and choosing Download opens it through a URL intent.
            if (!Runtime.Instance.SingleAppMode)
            {
                AppData.CheckForRuntimeUpdate(url =>
                {
                    DWAlertView.Show(
                        this,
                        L.S["Update available"],
                        L.S["A newer version is available. Would you like to download it now?"],
                        L.S["Download now"], (s, e) => DownloadRuntime(url),
                        L.S["Not now"]);
                }, false);
            }
        }

        private void DownloadRuntime(string url)
        {
            this.StartActivity(Helpers.IntentHelper.CreateURLIntent(url));
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ResumeToKnownApplications)
            {
                ResumeToKnownApplications = false;
                this.StartActivity(new Intent(this, typeof(KnownApplicationsListActivity)));
                return;
            }
            // Reset here so a row can be tapped again after returning from LoadAppActivity;
            // ItemClick sets it to block repeated launches.
            _loadingApp = false;
            // For Production this shows "Installed apps: PRODUCTION".
            tvEnvironment.SetNormalText(string.Format("Installed apps: {0}", AppData.Environment.ToString().ToUpper()));
            this.BindInstalledApps();
        }

        void HandleApplicationLaunched(ApplicationInfo obj)
        {
            Runtime.Instance.ApplicationLaunched -= HandleApplicationLaunched;
            Finish();

        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Detaches the runtime handler, then unwires, destroys and nulls each view and releases
        /// the service. The null checks skip any field that was never set.
        /// </summary>
        protected override void OnDestroy()
        {
            Runtime.Instance.ApplicationLaunched -= HandleApplicationLaunched;

            if (btnStartApp != null)
            {
                btnStartApp.UnwireEvents();
                btnStartApp.Destroy();
                btnStartApp = null;
            }

            if (btnLogin != null)
            {
                btnLogin.UnwireEvents();
                btnLogin.Destroy();
                btnLogin = null;
            }

            if (tvPelveDorText != null)
            {
                tvPelveDorText.UnwireEvents();
                tvPelveDorText.Destroy();
                tvPelveDorText = null;
            }

            if (tvEnvironment != null)
            {
                tvEnvironment.UnwireEvents();
                tvEnvironment.Destroy();
                tvEnvironment = null;
            }

            if (header != null)
            {
                header.UnwireEvents();
                header.Destroy();
                header = null;
            }

            if (mIndicator != null)
            {
                mIndicator.UnwireEvents();
                mIndicator.Destroy();
                mIndicator = null;
            }

            if (this.applicationService != null)
            {
                this.applicationService.UnwireEvents();
                this.applicationService = null;
            }

            base.OnDestroy();
        }

        protected override void DrawCell(int position, AppViewHolder<ApplicationInfo> view, ApplicationInfo item)
        {
            base.DrawCell(position, view, item);
            // Drawing numbers are shown upper-cased. A row whose Icon is null or empty gets the
            // built-in icon resource instead.
            view.SetDrawingNumber(item.DrawingNo.ToUpper());

            if (string.IsNullOrEmpty(item.Icon))
            {
                view.Image.SetImageResource(Resource.Drawable.pelvedor_icon_white_64dp);
            }
        }

        protected override void ItemClick(AppViewHolder<ApplicationInfo> view)
        {
            base.ItemClick(view);
            // _loadingApp ignores further taps until OnResume clears it, so one tap starts one
            // launch.
            if (_loadingApp)
                return;

            _loadingApp = true;

            // Start app
            Runtime.StartApplication(view.DataObject.DrawingNo, this);

            // Show loading
            var intent = new Intent(this, typeof(LoadAppActivity));
            // LoadAppActivity reads these extras under the same keys for its icon and action bar
            // title.
            intent.PutExtra("app_icon", view.DataObject.Icon);
            intent.PutExtra("app_name", view.DataObject.Name);
            this.StartActivity(intent);
        }

        protected override void ItemLongClick(AppViewHolder<ApplicationInfo> view)
        {
            base.ItemLongClick(view);

            // Deletion runs only when the user confirms with Yes. DeleteApplication removes the
            // app by drawing number and rebinds so the row disappears.
            DWAlertView.Show(
                this,
                L.S["Delete application?"],
                string.Format(L.S["Are you sure you want to delete {0}?"], view.DataObject.Name),
                L.S["Yes"], (s, e) => DeleteApplication(view.DataObject),
                L.S["No"]);
        }

        private void DeleteApplication(ApplicationInfo app)
        {
            this.applicationService.DeleteApplication(app.DrawingNo);
            BindInstalledApps();
        }

        /// <summary>
        /// Uses fields assigned in Initialize, so it must run after Initialize.
        /// </summary>
        public override void ApplyDesignerTheme()
        {
            base.ApplyDesignerTheme();
            this.tvPelveDorText.SetTextColor("primary_text_color");
            this.tvPelveDorText.SetDesignerFont();
            this.tvEnvironment.SetDesignerFont();
        }
    }
}
