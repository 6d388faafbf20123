/*
 * Widget screen that runs the Facebook OAuth login in an embedded WebView. Initialize finds the
 * WebView and the progress bar. ActivityDidWire builds the authorize URL from the item's "AppId"
 * and the permission list, then loads it with a FacebookLoginWebViewClient. That client hides the
 * progress bar when a page finishes and hands any access token to GotTokon. GotTokon logs in
 * through FacebookDataConnector and, from its callback, ends the screen with an Ok result.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using static Pelvedor.Environment;

namespace Pelvedor.Widgets.Facebook
{
    internal class FacebookLoginWebview : DataWidgetBase<LinearLayout>
    {
        protected WebView wvContent;
        protected ProgressBar actionbar_progress;
        /// <summary>
        /// Joined with commas into the scope parameter of the authorize URL.
        /// </summary>
        string[] ExtendedPermissions = new[] { "publish_stream" };

        public FacebookLoginWebview()
            : base(Resource.Layout.facebookloginwebview, 2131230895)
        {

        }


        protected override void Initialize()
        {
            base.Initialize();
            wvContent = this.FindView<WebView>(Resource.Id.wvContent);
            wvContent.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            wvContent.RequestFocus(global::Android.Views.FocusSearchDirection.Down);
            actionbar_progress = this.FindView<ProgressBar>(Resource.Id.actionbar_progress);
        }

        /// <summary>
        /// Called after each finished page. Any exception while hiding the bar is swallowed.
        /// </summary>
        private void loadedPage()
        {
            try
            {
                if (actionbar_progress != null)
                {
                    actionbar_progress.Visibility = global::Android.Views.ViewStates.Gone;
                }
                
            }
            catch{}
            
        }
        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // With one permission, the loop builds "publish_stream," and TrimEnd removes the
            // trailing comma. A null or empty array gives an empty scope.
            string extended_permissions = string.Empty;

            if (ExtendedPermissions != null)
            {
                foreach (string extended_permission in ExtendedPermissions)
                {
                    extended_permissions += extended_permission + ",";
                }
            }
            string appId = this.ApplicationItem["AppId"];
            
            string url = string.Format("https://graph.facebook.com/{0}/oauth/authorize?client_id={1}&redirect_uri={2}&display={3}&type=user_agent&scope={4}",
                    FacebookHelper.GetCurrentApiVersion(), appId, "http://www.facebook.com/connect/login_success.html", "touch", extended_permissions.TrimEnd(','));

            
            // The client reads the token from the fragment of each URL the WebView starts loading,
            // including the redirect after login.
            wvContent.SetWebViewClient(new FacebookLoginWebViewClient(GotTokon, loadedPage ));
            wvContent.LoadUrl(url);
            wvContent.RefreshDrawableState();


        }
        public void GotTokon(string token)
        {
            FacebookDataConnector.Access.LoggedInWithToken(token, () =>
            {
                UIManager.Execute(() =>
                {
                    // The Ok result is set before Finish, so the calling screen receives it.
                    SetResult(global::Android.App.Result.Ok);
                    Finish();
                });

            });

        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            wvContent.SetBackgroundColor(Color.Transparent);
        }
    }
}
