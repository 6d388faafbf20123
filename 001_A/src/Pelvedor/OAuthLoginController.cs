/*
 * Runs an in-app web login in a single web view and reports its result through a callback stored
 * on the ApplicationItem. If a ServiceProvider is found, as an argument or from the base class,
 * the provider's service URL is loaded, and each page start is checked for the provider's output
 * query parameters; once all are present they go to the callback and the widget finishes.
 * Otherwise the API login URL for the provider name is loaded. When a page on the login result URL
 * starts, a flag makes the next page finish hide the view and inject script that posts the page
 * HTML to the "HTMLOUT" bridge. The bridge handler parses a JSON token object and the user id from
 * the URL and calls the login callback.
 */
namespace Pelvedor
{
    using global::Android.Graphics.Drawables;
    using global::Android.OS;
    using global::Android.Webkit;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.Core.Base;
    using Pelvedor.UI;
    using Pelvedor.Web;
    using Pelvedor.Widgets;
    using MitaDex;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web;
    using AndroidNet = global::Android.Net;

    [AMLayout(Resource.Layout.Widget_SocialLogin)]
    [AMRootID(Resource.Id.Root)]
    [PelvedorID("196555D7-6528-4419-AF64-DD7F9670EC90")]
    internal class OAuthLoginController : WidgetBase, View.IOnTouchListener
    {
        /// <summary>
        /// Set when a login result page starts loading. The next HandleLoadFinished reads it,
        /// injects the HTML-extraction script once and clears it.
        /// </summary>
        private bool injectJavaScriptLoad = false;

        [AMLayoutID(Resource.Id.wvContent)]
        protected DWWebView wvContent { get; set; }

        /// <summary>
        /// Object exposed to page script. processHTML passes the posted string to the delegate
        /// given to the constructor; the parameterless and handle constructors leave that delegate
        /// null.
        /// </summary>
        public class GetHTMLJavascriptInterface : Java.Lang.Object
        {
            public GetHTMLJavascriptInterface(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
                : base(handle, transfer)
            {
            }

            public GetHTMLJavascriptInterface()
            {
            }

            public GetHTMLJavascriptInterface(Action<string> onGetHTML)
            {
                this.onGetHTML = onGetHTML;
            }

            private Action<string> onGetHTML;

            [Java.Interop.Export("processHTML")]
            [System.Reflection.Obfuscation(Exclude = true)]
            [JavascriptInterface]
            public void processHTML(string html)
            {
                onGetHTML(html);
            }
        }

        public OAuthLoginController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        public OAuthLoginController() { }

        /// <summary>
        /// Sets up the web view and registers the bridge under "HTMLOUT", the name the script in
        /// HandleLoadFinished uses.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            wvContent.SetOnTouchListener(this);
            this.wvContent.UrlHandling = DWWebView.UrlScope.View;
            this.wvContent.Transparent = false;

            this.wvContent.Settings.LoadWithOverviewMode = true;
            this.wvContent.Settings.UseWideViewPort = true;

            this.wvContent.Settings.JavaScriptEnabled = true;

            // Android calls bridge methods off the UI thread, so the web view's Url is read
            // through RunOnUiThreadAsync further down.
            this.wvContent.AddJavascriptInterface(
                new GetHTMLJavascriptInterface(async (string data) =>
                {
                    if (!string.IsNullOrEmpty(data))
                    {
                        Dictionary<string, string> tokens = new Dictionary<string, string>();
                        try
                        {
                            // Keeps the text from the first '{' to the last '}' inclusive:
                            // "<head><pre>{"a":"1"}</pre></head>" gives {"a":"1"}. With no '{',
                            // IndexOf returns -1 and Substring throws; the catch logs it, and
                            // login still goes on with an empty token dictionary.
                            var startOfJson = data.IndexOf('{');
                            var finalSubstring = data.Substring(startOfJson, data.LastIndexOf('}') - startOfJson + 1);
                            tokens = JsonConvert.DeserializeObject<Dictionary<string, string>>(finalSubstring);
                        }
                        catch
                        {
                            Log.Warning("failed to obtain tokens from login\nresponse: {0}", data);
                        }

                        try
                        {
                            var currentUrl = await UIManager.RunOnUiThreadAsync(() => wvContent.Url);
                            // The posted HTML is used only while the web view is still on the
                            // login result URL; any other page is logged and ignored.
                            if (!IsLoginResultUrl(currentUrl))
                            {
                                Log.Warning("ignored login response from unexpected page: {0}", currentUrl);
                                return;
                            }

                            // The user id is the last path segment with any fragment cut off:
                            // ".../login/result/<id>#_=_" gives "<id>", which DBGuid then
                            // converts.
                            var applicationUserIdString = currentUrl.Split('/').LastOrDefault().Split('#')[0];
                            var applicationUserId = applicationUserIdString.DBGuid();

                            HandleLoginAction(this, applicationUserId, tokens);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Failed to get the application user account id and login: {0}", ex);
                        }
                    }
                })
            , "HTMLOUT");
        }

        /// <summary>
        /// Events are wired here and unwired in OnDestroyView.
        /// </summary>
        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            this.WireWebviewEvents();

            // When there is no ServiceProvider, the URL is the API login endpoint for
            // ProviderName, with the application id and application user as query arguments. For
            // example, provider "p" gives
            // "{ApiUrl}/login/p?applicationId=...&applicationUserId=...".
            var url = ServiceProvider != null ? ServiceProvider.PelveDorServiceUrl : $"{AppData.MitaDex.ApiUrl}/login/{ProviderName}?applicationId={AppData.MitaDex.DreamApp.Id}&applicationUserId={AppData.MitaDex.DreamApp.ApplicationUser}";

            this.ShowActivityIndicator();
            this.wvContent.LoadUrl(url);
        }

        private void WireWebviewEvents()
        {
            this.wvContent.OnProgress += this.HandleProgress;
            this.wvContent.OnPageStarted += this.HandleLoadStarted;
            this.wvContent.OnError += this.HandleLoadError;
            this.wvContent.OnPageFinished += this.HandleLoadFinished;
        }

        private void UnwireWebviewEvents()
        {
            this.wvContent.OnProgress -= this.HandleProgress;
            this.wvContent.OnPageStarted -= this.HandleLoadStarted;
            this.wvContent.OnError -= this.HandleLoadError;
            this.wvContent.OnPageFinished -= this.HandleLoadFinished;
        }

        private void HandleLoadFinished(object sender, EventArgs e)
        {
            if (this.injectJavaScriptLoad)
            {
                this.ShowActivityIndicator();
                
                // The script is only loaded into a web view that has not been destroyed.
                if (this.wvContent.IsDestroyed())
                {
                    return;
                }

                this.wvContent.Visibility = ViewStates.Gone;
                // Puts the inner HTML of the html element inside "<head>" tags and hands it to the
                // bridge. The parser only looks for braces, so the wrapper does not affect the
                // tokens.
                wvContent.LoadUrl("javascript:window.HTMLOUT.processHTML('<head>'+document.getElementsByTagName('html')[0].innerHTML+'</head>');");
                this.injectJavaScriptLoad = false;
            }
            else
            {
                // Pages that are not the login result are shown once loaded.
                this.wvContent.Visibility = ViewStates.Visible;
                this.HideActivityIndicator();
            }
        }

        private void HandleLoadError(object sender, DWWebView.BrowserErrorEventArgs e)
        {
            this.HideActivityIndicator();
            this.wvContent.NotDestroyed(wv => wv.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// A page start counts as the provider's result only when its query string holds every key
        /// in ServiceProvider.OutputParameters. If OutputParameters is null, the loop is skipped,
        /// so the first page start already reports an empty dictionary and finishes.
        /// </summary>
        private void HandleShouldStartLoadForServiceProvider(object sender, DWWebView.BrowserEventArgs e)
        {
            // EncodedQuery is null when the URL has none; an empty string keeps ParseQueryString from
            // receiving null.
            NameValueCollection queryString = HttpUtility.ParseQueryString(AndroidNet.Uri.Parse(e.Url).EncodedQuery
                    ?? string.Empty);

            if (queryString != null)
            {
                // Keys are matched without regard to case, as in the Contains check below.
                Dictionary<string, string> outputParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                if (ServiceProvider?.OutputParameters != null)
                {
                    foreach (string key in ServiceProvider.OutputParameters)
                    {
                        if (!queryString.AllKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
                        {
                            // A missing key means this page is not the result yet. The view is
                            // shown and loading goes on.
                            this.ShowWebview();
                            return;
                        }

                        outputParameters.Add(key, queryString[key]);
                    }
                }

                if (HandleResultAction != null)
                {
                    HandleResultAction(outputParameters);
                }

                this.Finish();
            }

        }

        /// <summary>
        /// A login result URL hides the view and arms injectJavaScriptLoad for the next page
        /// finish. With no login callback nothing changes, and the page loads and shows as usual.
        /// </summary>
        private void HandleShouldStartLoadForLoginProvider(object sender, DWWebView.BrowserEventArgs e)
        {
            if (IsLoginResultUrl(e.Url))
            {
                if (HandleLoginAction == null)
                {
                    return;
                }

                e.View.Visibility = ViewStates.Gone;
                this.ShowActivityIndicator();
                this.injectJavaScriptLoad = true;
            }
        }

        /// <summary>
        /// Case-insensitive prefix test against "{ApiUrl}/login/result"; a null URL gives false.
        /// </summary>
        private static bool IsLoginResultUrl(string url)
        {
            return url?.StartsWith($"{AppData.MitaDex.ApiUrl}/login/result", StringComparison.OrdinalIgnoreCase) == true;
        }

        private void HandleProgress(object sender, ProgressEventArgs a)
        {
            this.SetProgress(a.Percentage);
        }

        /// <summary>
        /// Picks the flow by the same ServiceProvider test that OnWidgetStart uses to choose the
        /// URL.
        /// </summary>
        private void HandleLoadStarted(object sender, DWWebView.BrowserEventArgs e)
        {
            this.ShowActivityIndicator();

            if (ServiceProvider != null)
            {
                HandleShouldStartLoadForServiceProvider(sender, e);
            }
            else
            {
                HandleShouldStartLoadForLoginProvider(sender, e);
            }
        }

        private void ShowWebview()
        {
            this.wvContent.Visibility = ViewStates.Visible;
        }

        public override void OnDestroyView()
        {
            this.UnwireWebviewEvents();
            base.OnDestroyView();
        }

        /// <summary>
        /// Gives the touched view focus on press and release if it lacks it. Returning false leaves
        /// the event to the view's own handling.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            var action = e.Action;
            switch (action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Up:
                    {
                        if (!v.HasFocus)
                        {
                            v.RequestFocus();
                        }
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Both callback properties read the same "CallBackAction" argument. CreateApplicationItem
        /// stores it for the service-provider flow and CreateSocialLoginApplicationItem for the
        /// login flow. Both return null when ValidateApplicationItem fails.
        /// </summary>
        protected Action<Dictionary<string, string>> HandleResultAction
        {
            get
            {
                if (!ValidateApplicationItem())
                {
                    return null;
                }

                return ApplicationItem.GetArgument<Action<Dictionary<string, string>>>("CallBackAction", null);
            }
        }

        protected Action<OAuthLoginController, Guid, Dictionary<string, string>> HandleLoginAction
        {
            get
            {
                if (!ValidateApplicationItem())
                {
                    return null;
                }

                return ApplicationItem.GetArgument<Action<OAuthLoginController, Guid, Dictionary<string, string>>>("CallBackAction", null);
            }
        }

        /// <summary>
        /// An explicit "ServiceProvider" argument wins; otherwise the base class value is used, and
        /// null there selects the login-provider flow.
        /// </summary>
        internal override ServiceProvider ServiceProvider
        {
            get
            {
                ServiceProvider serviceProvider = ApplicationItem.GetArgument<ServiceProvider>("ServiceProvider", null);

                if (serviceProvider == null)
                {
                    serviceProvider = base.ServiceProvider;
                }

                return serviceProvider;
            }
        }

        internal string ProviderName
        {
            // Empty when no "Provider" argument was set.
            get { return ApplicationItem.GetArgument("Provider", string.Empty); }
        }

        /// <summary>
        /// Builds a child item with the parent's caption for the service-provider flow; all three
        /// arguments are required.
        /// </summary>
        internal static ApplicationItem CreateApplicationItem(ApplicationItem parent, ServiceProvider serviceProvider, Action<Dictionary<string, string>> callbackAction)
        {
            Arg.NotNull("parent", parent);
            Arg.NotNull("serviceProvider", serviceProvider);
            Arg.NotNull("callbackAction", callbackAction);

            return parent.CreateChild(parent.Caption, typeof(OAuthLoginController))
                .AddArgument("ServiceProvider", serviceProvider)
                .AddArgument("CallBackAction", callbackAction);
        }

        /// <summary>
        /// Stores no ServiceProvider, so this item takes the login flow only when the base class
        /// also supplies none.
        /// </summary>
        [PelvedorMethod("CreateSocialLoginApplicationItem")]
        internal static ApplicationItem CreateSocialLoginApplicationItem(ApplicationItem parent, string providerName, Action<object, Guid, Dictionary<string, string>> callbackAction)
        {
            Arg.NotNull(nameof(parent), parent);
            Arg.NotNullOrWhiteSpace(nameof(providerName), providerName);
            Arg.NotNull(nameof(callbackAction), callbackAction);

            return parent.CreateChild(parent.Caption, typeof(OAuthLoginController))
                .AddArgument("Provider", providerName)
                .AddArgument("CallBackAction", callbackAction);
        }
    }
}
