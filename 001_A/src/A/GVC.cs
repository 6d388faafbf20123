/*
 * Shows a web page and turns what it returns into sign-up results for one of two callers.
 * CreateBrowserApplicationItem and CreateSocialLoginApplicationItem each build a child
 * ApplicationItem that stores a browser item or a target URL, plus a callback, under keys that the
 * properties read back. WZB sets up the web view and its script bridge, and YZB then loads either
 * the browser item's URL or an OAuth authorization URL. When a page starts loading, OnPageStarted
 * either checks the query string against the required output parameters or watches for the
 * authorization path. HTML that page script posts back is parsed as JSON and passed on with a Guid
 * taken from the URL. The isAuthorizing flag links HandleAuthorizationUrl to OnLoadFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Newtonsoft.Json;
using Pelvedor;
using Pelvedor.Mitadex.SOAP;

namespace A
{
    [FRC("196555D7-6528-4419-AF64-DD7F9670EC90")]
    [UOC(Resource.Layout.Browser)]
    [VOC(2131427447)]
    internal sealed partial class GVC : ME, View.IOnTouchListener
    {
        #region - [ Fields ] -
        /// <summary>
        /// Set by HandleAuthorizationUrl when an OAuth auth page starts loading, and cleared by
        /// OnLoadFinished once the closing page has been requested. While it is set, finished loads
        /// keep the view hidden instead of showing it.
        /// </summary>
        private Boolean isAuthorizing;
        #endregion

        #region Ctor / Dctor
        public GVC()
        {
        }

        public GVC(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
        #endregion

        #region Properties
        [XOC(Resource.Id.wvContent)]
        protected DWWebView wvContent { get; set; }

        /// <summary>
        /// Reads the callback that CreateBrowserApplicationItem stored. Returns null whenever MHB
        /// reports false, so callers must null-check it before invoking it.
        /// </summary>
        protected System.Action<Dictionary<string, string>> SignupCompleteAction
        {
            get
            {
                if (!this.MHB())
                {
                    return null;
                }

                return CDB.C<System.Action<Dictionary<string, string>>>(ApplicationItem, "applicationItem:SignupCompleteAction");
            }
        }

        /// <summary>
        /// Reads the same key as SignupCompleteAction, which CreateSocialLoginApplicationItem
        /// writes. Returns null when MHB reports false.
        /// </summary>
        protected System.Action<GVC, Guid, Dictionary<string, string>> SocialSignupCompleteAction
        {
            get
            {
                if (!this.MHB())
                {
                    return null;
                }

                return CDB.C<System.Action<GVC, Guid, Dictionary<string, string>>>(ApplicationItem, "applicationItem:SignupCompleteAction");
            }
        }

        /// <summary>
        /// A stored browser item wins and the base value is only the fallback. A non-null result
        /// makes YZB load the item's own URL and makes OnPageStarted use output-parameter handling.
        /// </summary>
        internal override XPB UZB
        {
            get { return CDB.C<XPB>(ApplicationItem, "applicationItem:BrowserItem") ?? base.UZB; }
        }

        /// <summary>
        /// Empty string when no URL was stored; YZB puts this value into the redirect_uri query
        /// parameter.
        /// </summary>
        internal String TargetUrl
        {
            get
            {
                return CDB.C(ApplicationItem, "applicationItem:TargetUrl", string.Empty);
            }
        }
        #endregion

        #region - [ Static Methods ] -

        /// <summary>
        /// Checks all three arguments before building anything. It then creates a child item with
        /// the same caption that opens GVC and carries the browser item and callback under the keys
        /// that UZB and SignupCompleteAction read.
        /// </summary>
        internal static ApplicationItem CreateBrowserApplicationItem(ApplicationItem applicationItem, XPB browserItem, System.Action<Dictionary<string, string>> signupCompleteCallback)
        {
            ILB.C("applicationItem", applicationItem);
            ILB.C("browserItem", browserItem);
            ILB.C("signupCompleteCallback", signupCompleteCallback);

            ApplicationItem item = (applicationItem
                .CreateChild(applicationItem.Caption, typeof(GVC))
                .C("applicationItem:BrowserItem", browserItem)
                .C("applicationItem:SignupCompleteAction", signupCompleteCallback)
            );
            return item;
        }

        /// <summary>
        /// Works like the browser factory but stores a URL instead of a browser item. UZB therefore
        /// gives the base value, and YZB builds the authorization URL with this URL as its redirect
        /// target.
        /// </summary>
        [CRC("CreateSocialLoginApplicationItem")]
        internal static ApplicationItem CreateSocialLoginApplicationItem(ApplicationItem applicationItem, String url, System.Action<Object, Guid, Dictionary<string, string>> signupCompleteCallback)
        {
            ILB.C("applicationItem", applicationItem);
            ILB.Z("url", url);
            ILB.C("signupCompleteCallback", signupCompleteCallback);

            ApplicationItem item = (applicationItem
                .CreateChild(applicationItem.Caption, typeof(GVC))
                .C("applicationItem:TargetUrl", url)
                .C("applicationItem:SignupCompleteAction", signupCompleteCallback)
            );
            return item;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Script must be enabled and the bridge added before YZB calls LoadUrl, because a page can
        /// only call HtmlViewer.processHTML once both are in place.
        /// </summary>
        protected override void WZB ()
        {
            base.WZB ();

            // Sends every touch on the web view to OnTouch below.
            wvContent.SetOnTouchListener (
                this); 
            wvContent.UrlHandling = DWWebView.UrlScope.View;
            wvContent.Transparent = false;
            wvContent.Settings.LoadWithOverviewMode = true;
            wvContent.Settings.UseWideViewPort = true;
            wvContent.Settings.JavaScriptEnabled = true; 
            // Page script reaches MVC under the name HtmlViewer, and each processHTML call ends up
            // in OnHtmlReceived.
            wvContent.AddJavascriptInterface (new MVC(OnHtmlReceived), "HtmlViewer");
        }

        /// <summary>
        /// Null or empty HTML is ignored. Otherwise the JSON object inside the markup becomes the
        /// values dictionary, and a content Guid is taken from the current URL.
        /// </summary>
        private async void OnHtmlReceived(String html)
        {
            if (String.IsNullOrEmpty(html))
            {
                return;
            }

            var values = new Dictionary<string, string>();

            try
            {
                // Takes the text from the first '{' to the last '}', inclusive. For example,
                // "<pre>{"a":"1"}</pre>" gives start 5 and json {"a":"1"}. With no '{', start is
                // -1, so Substring throws, the catch logs the error and values stays an empty
                // dictionary.
                var start = html.IndexOf('{');
               
                var json = html.Substring(start, (html.LastIndexOf('}') - start) + 1);
                var parsed = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                values = parsed;
            }
            catch
            {
                PJB.R("Unable to deserialize jsonString to querystrings? Value was: {0}", html);
            }

            // A separate try, so the callback still runs with empty values when the JSON failed.
            // Because the method is async void, any exception that escaped here could not be
            // observed by a caller, so everything is logged instead.
            try
            {
                String url = await JO.LC(() => wvContent.Url);
                String[] segments = url.Split('/');
                // Keeps the last path segment and drops any fragment, so ".../items/3f2a#top"
                // gives "3f2a".
                String id = segments.LastOrDefault().Split('#')[0];

                Guid contentId = id.amr();

                // If no social action is available, this call throws and the catch below logs the
                // exception.
                SocialSignupCompleteAction(this, contentId, values);
            }
            catch (Exception ex)
            {
                PJB.W("Unable to parse jsonString? Value was: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// QNB runs after the base setup and before the load. The activity indicator is shown
        /// before LoadUrl so it covers the first page.
        /// </summary>
        protected override void YZB ()
        {
            base.YZB ();
            QNB ();

            // A browser item's own URL wins. Otherwise an authorization-code request is built from
            // the API URL, the client id, TargetUrl as redirect and the application user value.
            String url = UZB != null ? UZB.R : String.Format ("{0}/v1/oauth/authorize?response_type=code&client_id={1}&redirect_uri={2}&termsAndPolicy={3}", ESB.MitaDex.ApiUrl, ESB.MitaDex.ZB.Id, TargetUrl, ESB.MitaDex.ZB.ApplicationUser);

            ShowActivityIndicator ();
            wvContent.LoadUrl (url);
        }

        /// <summary>
        /// While authorizing, the view stays hidden behind the indicator and the closing page is
        /// loaded. Any other finished load shows the page and hides the indicator.
        /// </summary>
        private void OnLoadFinished (object sender, EventArgs e)
        {
            if (isAuthorizing)
            {
                ShowActivityIndicator ();
                // When aax returns true, the method returns with isAuthorizing still set, so the
                // next finished load runs this branch again.
                if (wvContent.aax())
                {
                    return;
                }

                wvContent.Visibility = ViewStates.Gone;
                wvContent.LoadUrl ("https://secure.rewards-portal.example/secure/simpleLayouts/TNRewardsSDKclosed.asp");

                // Cleared only after the closing page has been requested, so that page's own
                // finish takes the else branch and becomes visible.
                isAuthorizing = false;
            } 
            else 
            {
                wvContent.Visibility = ViewStates.Visible;
                HideActivityIndicator ();
            }
        }

        /// <summary>
        /// NotDestroyed wraps the visibility change, so an error that arrives after teardown does
        /// not touch a destroyed view.
        /// </summary>
        private void OnLoadError(object sender, DWWebView.DJ e)
        {
            HideActivityIndicator ();
            wvContent.NotDestroyed (x => x.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// Every name in the browser item's OutputParameters must appear in the URL query. For
        /// example, OutputParameters {"code"} with "?code=42&amp;state=x" gives outputs {code: 42};
        /// any other query values are dropped.
        /// </summary>
        private void HandleOutputParameters(object sender, DWWebView.GJ e)
        {
            var query = Android.Net.Uri.Parse(e.Url).EncodedQuery ?? String.Empty;
            var parameters = HttpUtility.ParseQueryString(query);

            if (parameters != null) 
            {
                var outputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                if (UZB != null && UZB.OutputParameters != null)
                {
                    foreach (var key in UZB.OutputParameters)
                    {
                        // A missing parameter shows the page again and returns before the callback
                        // and NZB, so the user can continue on that page.
                        if (!parameters.AllKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
                        {
                            ShowContent();

                            return;
                        }

                        // A name listed twice in OutputParameters makes Add throw, because outputs
                        // already holds it under a case-insensitive comparer.
                        outputs.Add(key, parameters[key]);
                    }
                }

                if (SignupCompleteAction != null)
                {
                    SignupCompleteAction(outputs);
                }

                NZB ();
            }
        }

        /// <summary>
        /// Reacts only to URLs that start with the API's OAuth auth path, compared
        /// case-insensitively, and only when a social action exists to receive the result.
        /// </summary>
        private void HandleAuthorizationUrl(object sender, DWWebView.GJ e)
        {
            if (e.Url != null && e.Url.StartsWith(String.Format("{0}/v1/oauth/auth", ESB.MitaDex.ApiUrl), StringComparison.OrdinalIgnoreCase))
            {
                if (SocialSignupCompleteAction == null)
                {
                    return;
                }

                e.View.Visibility = ViewStates.Gone;

                ShowActivityIndicator();

                isAuthorizing = true;
            }
        }

        /// <summary>
        /// Passes the load percentage straight to the base QNB.
        /// </summary>
        private void OnProgressChanged(object sender, ORC e)
        {
            base.QNB(e.Percentage);
        }

        /// <summary>
        /// The indicator is shown for every page start. A browser item routes the URL to output
        /// handling only; without one, it goes to authorization detection.
        /// </summary>
        private void OnPageStarted(object sender, DWWebView.GJ e)
        {
            ShowActivityIndicator ();

            if (UZB != null) 
            {
                HandleOutputParameters(sender, e);
                return;
            }

            HandleAuthorizationUrl(sender, e);
        }

        private void ShowContent ()
        {
            wvContent.Visibility = ViewStates.Visible;
        }

        public override void OnDestroyView ()
        {
            KNB();

            base.OnDestroyView ();
        }
        #endregion

        /// <summary>
        /// Focus is requested only on press and release and only when missing. Returning false
        /// leaves the event unconsumed, so the web view still handles it normally.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action) 
            {
                case MotionEventActions.Up:
                case MotionEventActions.Down:
                    if (!v.HasFocus) {
                        v.RequestFocus ();
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Bridge object passed to the web view. Only the constructor that takes a callback sets
        /// callback; the other two leave it null.
        /// </summary>
        public sealed class MVC : Java.Lang.Object
        {
            #region Fields
            private System.Action<String> callback;
            #endregion
            #region - [ Ctor / Dctor ] -
            public MVC()
            {
            }

            public MVC(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
            {
            }

            public MVC(System.Action<String> callback)
            {
                this.callback = callback;
            }
            #endregion

            #region Methods
            /// <summary>
            /// The Export and JavascriptInterface attributes make this method callable from page
            /// script as processHTML. Android runs such calls on a background thread, not the UI
            /// thread.
            /// </summary>
            [Java.Interop.Export("processHTML")]
            [Android.Webkit.JavascriptInterface]
            public void processHTML(String html)
            {
                this.callback(html);
            }
            #endregion
        }
    }
}
