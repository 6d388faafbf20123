/*
 * Opens a Facebook OAuth dialog in a web view and moves the returned token along a chain of
 * callbacks. IXD finds the web view and progress bar. ERZ builds the dialog URL, asking for a
 * token response and the configured permissions, and loads it. The web view client is given SID
 * and HideProgressBar as callbacks. SID passes the token on with OnTokenStored as the next step,
 * which in turn leads to CloseWithSuccess.
 */
using Android.Views;
using System;
using A;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.ApiRequestHelpers;
using Pelvedor.Data;
using LinearLayout = Android.Widget.LinearLayout;

namespace Pelvedor
{
    internal sealed class FacebookLoginFragment : IY<LinearLayout>
    {
        protected WebView webView;
        protected ProgressBar progressBar;
        /// <summary>
        /// These entries are joined into the dialog's scope parameter.
        /// </summary>
        string[] permissions = new[] { "public_profile" };
        public FacebookLoginFragment() : base(Resource.Layout.FacebookLoginFragment, Resource.Id.fragmentLayout) { }
        /// <summary>
        /// ERZ and ApplyTheme use webView without a null check, so this lookup must run before
        /// either of them.
        /// </summary>
        protected override void IXD()
        {
            base.IXD();
            webView = HID<WebView>(Resource.Id.webView);
            webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            var result = webView.RequestFocus(FocusSearchDirection.Down);
            progressBar = HID<ProgressBar>(Resource.Id.progBar);
        }
        void HideProgressBar()
        {
            try
            {
                if (progressBar != null)
                    progressBar.Visibility = global::Android.Views.ViewStates.Gone;
            }
            catch
            {
            }
        }
        protected override void ERZ()
        {
            base.ERZ();
            // A comma follows each item and the last one is trimmed, so {"a","b"} gives "a,b"; a
            // null or empty array gives an empty scope.
            string perm = string.Empty;
            if (permissions != null)
                foreach (var item in permissions)
                    perm += item + ',';
            string appId = ApplicationItem[nameof(AndroidData.Apps.FacebookAppId)];
            string url = string.Format(
                "https://www.facebook.com/{0}/dialog/oauth?client_id={1}&display=popup&response_type=token&redirect_uri={2}" +
                "&actionType={3}" + "&scope={4}", FacebookHelper.GetCurrentApiVersion(), appId, FacebookHelper.SuccessfulLoginUrl, "log", perm.TrimEnd(','));
            webView.SetWebViewClient(new DND(SID, HideProgressBar));
            webView.LoadUrl(url);
            webView.RefreshDrawableState();
        }
        /// <summary>
        /// Hands the received token to AEZ.SID.I, with OnTokenStored as the continuation.
        /// </summary>
        public void SID(string token)
        {
            AEZ.SID.I(token, OnTokenStored);
        }
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            webView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        }
        void OnTokenStored()
        {
            PW.UZ(CloseWithSuccess);
        }
        /// <summary>
        /// Sets Result.Ok through the FY cast before HDD is called.
        /// </summary>
        void CloseWithSuccess()
        {
            ((FY)this).SID(Result.Ok);
            this.HDD();
        }
    }
}
