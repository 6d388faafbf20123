/*
 * Shows a loading screen with the app's icon, name and a progress bar while the runtime starts an
 * application. OnCreate subscribes to the runtime's progress, launched and invalid drawing number
 * events, and OnDestroy unsubscribes them. Progress events advance the bar, and a launch sets it
 * to 100 and finishes the screen. An invalid drawing number shows an alert whose OK finishes it,
 * and back calls Cancel on the runtime before leaving.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
    [Activity (ConfigurationChanges=ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode=SoftInput.StateHidden | SoftInput.AdjustResize)]
    class LoadAppActivity : BaseDesignerActivity<LinearLayout>
    {
        #region Views
        private ProgressBar prgLoadApp;
        private TextView tvLoadText;
        private DWImageView imgIcon;
        #endregion

        public LoadAppActivity()
            : base(Resource.Layout.loadapp, Resource.Drawable.designer_background)
        {
        }

        public LoadAppActivity(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public override void OnBackPressed()
        {
            // Calls Cancel on the runtime instance before the normal back handling closes this
            // screen.
            Runtime.Instance.NotNull(i => i.Cancel());
            base.OnBackPressed();
        }
        

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Wire();

            // The extras come from InstalledAppsActivity.ItemClick. A non-empty icon URL is loaded
            // through ImageUrl with the LRU cache set in Initialize; otherwise a bundled icon is
            // shown.
            string iconUrl = this.Intent.GetStringExtra("app_icon");
            if (!string.IsNullOrEmpty(iconUrl))
            {
                imgIcon.ImageUrl = iconUrl;
            }
            else
            {
                imgIcon.SetImageResource(Resource.Drawable.ic_pelvedor_bw2);
            }

            this.SetActionBarTitle(this.Intent.GetStringExtra("app_name"));
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            Unwire();
            base.OnDestroy();
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.prgLoadApp = this.FindView<ProgressBar>(Resource.Id.prgLoadApp);
            this.imgIcon = this.FindView<DWImageView>(Resource.Id.imgIcon);
            this.imgIcon.CacheMode = CacheMode.Lru;
            tvLoadText = this.FindView<TextView>(Resource.Id.tvLoadText);
            tvLoadText.SetNormalText(L.S["Loading preview..."]);
        }

        private void Wire()
        {
            Runtime.Instance.ApplicationLoadProgressChanged += new EventHandler<ProgressEventArgs>(HandleApplicationLoadProgress);
            Runtime.Instance.ApplicationLaunched += new Action<ApplicationInfo>(HandleApplicationLaunched);
            Runtime.Instance.InvalidDrawingNumber += new Action<string>(HandleInvalidDrawingNumber);
        }

        private void Unwire()
        {
            // Removal works with new delegate instances because delegates compare equal when their
            // target and method match. Unwire runs both on launch and again in OnDestroy.
            Runtime.Instance.ApplicationLoadProgressChanged -= new EventHandler<ProgressEventArgs>(HandleApplicationLoadProgress);
            Runtime.Instance.ApplicationLaunched -= new Action<ApplicationInfo>(HandleApplicationLaunched);
            Runtime.Instance.InvalidDrawingNumber -= new Action<string>(HandleInvalidDrawingNumber);
        }

        private void HandleApplicationLaunched(ApplicationInfo obj)
        {
            Log.Trace("Launch finished");
            Unwire();
            // Unsubscribes first so a late progress event cannot change the bar after it is set to
            // 100 and the activity finishes.
            prgLoadApp.Progress = 100;
            this.Finish();
        }

        private void HandleApplicationLoadProgress(object sender, ProgressEventArgs e)
        {
            // The bar only moves forward: with the bar at 40, an event of 30 is ignored and an
            // event of 55 sets it to 55. Exceptions from setting the value are swallowed.
            if (e.Percentage > prgLoadApp.Progress)
            {
                try
                {
                    if (prgLoadApp != null)
                        prgLoadApp.Progress = e.Percentage;
                }
                catch { }
            }
        }
        private void HandleInvalidDrawingNumber(string obj)
        {
            Log.Trace("Handle invalid drawing no.");
            // The alert's OK button finishes this screen, returning to the caller.
            UIManager.Execute(new Action(() =>
            {
                DWAlertView.Show(
                    this,
                    DWAlertView.DWAlertViewButtons.OK,
                    L.S["Something went wrong"],
                    L.S["We couldn't start your application, please make sure you have an active internet connection."],
                    (s, e) => Finish()
                    );
            }));
        }

        public override void ApplyDesignerTheme()
        {
            base.ApplyDesignerTheme();

            tvLoadText.SetTextColor("primary_text_color");
            tvLoadText.SetDesignerFont();
        }
    }
}
