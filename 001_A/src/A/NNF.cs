/*
 * Hosts a web page in a DWWebView inside an SN<LinearLayout> and adds the handling around it.
 * After a page loads, it sends a request for the page's URL with the web view's cookies and reads
 * the response content type; if that content type contains a given marker, the URL is passed to
 * SS. It can also open the item's address through an intent, step back through the history while
 * skipping one given URL, react to orientation changes, and give a view focus when it is touched.
 * The nested NavigationBar subscribes to the web view's JS event and uses it to keep its back,
 * forward and refresh buttons enabled or disabled to match the web view.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.Res;
    using Android.Gestures;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;

    using Com.NineOldAndroids.Animations;

    using Java.Interop;
    using Newtonsoft.Json;
    using Activity = Android.App.Activity;
    using AlertDialog = Android.App.AlertDialog;
    using Android.Net;
    using AUri = Android.Net.Uri;
    using System.Net;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Pelvedor;
    /// <summary>
    /// Represents the class used to display web pages for the Web type
    /// </summary>
    [TQF("5A2A5090-3A6A-494E-B41E-BEC8EEE83D24")]
    [TQF("D131487F-A7D0-4F9A-A5DE-9E1D030036C6")]
    [MQF("Reservation")]
    [MQF("Reviews")]
    [MQF("WebPage")]
    [MQF("WebshopUrl")]
    internal sealed partial class NNF : SN<LinearLayout>, View.IOnTouchListener
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NNF"/> class.
        /// </summary>
        public NNF() : base(2130903093, 2131427434)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NNF"/> class.
        /// </summary>
        /// <param name="rp">Rp.</param>
        /// <param name="ownership">Ownership.</param>
        public NNF(IntPtr rp, JniHandleOwnership ownership) : base(rp, ownership)
        {
        }
        #endregion
        #region Fields
        public const string D = "Web.Share";
        /// <summary>
        /// Six entries, each looked up through IPC.D for the key and BEL.D for the value. The first
        /// key is the same marker that OnPageLoaded looks for in a content type, and the other five
        /// keys all map to the same BEL.D value.
        /// </summary>
        private static readonly Dictionary<string, string> DocumentTypes = new Dictionary<string, string>()
        {
            { IPC.D(211217), BEL.D[IPC.D(211990)] },
            { IPC.D(212007), BEL.D[IPC.D(87299)] },
            { IPC.D(212016), BEL.D[IPC.D(87299)] },
            { IPC.D(212021), BEL.D[IPC.D(87299)] },
            { IPC.D(212028), BEL.D[IPC.D(87299)] },
            { IPC.D(212037), BEL.D[IPC.D(87299)] }
        };
        private DWWebView webView;
        private QU browserAction;
        private bool isCreated;
        private bool hideBrowserAction;
        private bool isLoading;
        private bool hasFailed;
        private NQ overlayView;
        private bool isPdf;
        private bool hasNavigationBar;
        #endregion
        internal bool IsPdf
        {
            get { return this.isPdf; }
            private set { this.isPdf = value; }
        }
        internal bool HasNavigationBar
        {
            get { return this.hasNavigationBar; }
            set { this.hasNavigationBar = value; }
        }
        internal bool bq_
        {
            // True only when ALL.jvp returns exactly 1 for this instance's entry under the
            // IPC.D(178784) key. Any other result, including 0, gives false.
            get { return ALL.jvp(this[IPC.D(178784)]) == 1; }
        }
        internal override bool QF
        {
            get
            {
                var item = ApplicationItem;
                var value = ICF.D<JAF, string>(item, n => n[IPC.D(94407)]);
                // Returns false when ICF.Z accepts the value. Otherwise the result comes from
                // ALL.C.
                return ICF.Z(value) ? false : ALL.C(value);
            }
        }

        /// <summary>
        /// Raises the create event.
        /// </summary>
        protected override void UF()
        {
            base.UF();
            // The browser action is built only when both conditions hold: hideBrowserAction is
            // false and the item's setting read through XEL.D is true. Otherwise browserAction
            // stays null.
            if (!this.hideBrowserAction)
            {
                var showBrowserAction = XEL.D<bool>(this.ApplicationItem, IPC.D(94284), false);
                if (showBrowserAction)
                {
                    // The delegate calls OpenInBrowser on each invocation, so it reads the item's
                    // current address at that time rather than when UF ran.
                    this.browserAction = new QU(delegate
                    {
                        this.OpenInBrowser();
                    }, 2130837651);
                }
            }
        }

        #region WebView and Completion handling
        /// <summary>
        /// Returns true only when AAL.D gives a non-blank address and AZF.D turns it into a
        /// non-default intent, which is then started. A blank address or a default intent returns
        /// false and starts nothing.
        /// </summary>
        private bool OpenInBrowser()
        {
            var uri = AAL.D(this.ApplicationItem);
            if (!String.IsNullOrWhiteSpace(uri))
            {
                var intent = AZF.D(uri);
                if (intent != default(Intent))
                {
                    this.StartActivity(intent);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This is an async void event handler, so any exception it lets escape cannot be awaited
        /// by a caller. The catch keeps an error from the content-type lookup from leaving the
        /// handler.
        /// </summary>
        private async void OnPageLoaded(object sender, DWWebView.PY e)
        {
            try
            {
                if (this.webView != null && !ICF.Z(this.webView.Url))
                {
                    var contentType = await GetContentType(this.webView.Url);
                    // Relies on GetContentType completing with an empty string rather than null
                    // when the request fails, so that ToLower can run. The check is a
                    // case-insensitive substring match, so a content type that carries a charset
                    // suffix still matches.
                    if (contentType.ToLower().Contains(IPC.D(211217)))
                    {
                        this.SS(this.webView.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                var entry = IIL.Z(ex.ToString(), new object[0]);
            }
        }

        private void ShowToast(string message)
        {

            // The title depends on the item's Widget value, and three widget values have their own
            // text. Any other widget, or a mapped entry that is empty, falls back to the
            // IPC.D(211464) text. The message argument does not affect what is shown.
            string title = "";
            if (this.ApplicationItem.Widget == IPC.D(211224))
            {
                title = BEL.D[IPC.D(211249)];
            }
            else if (this.ApplicationItem.Widget == IPC.D(211304))
            {
                title = BEL.D[IPC.D(211327)];
            }
            else if (this.ApplicationItem.Widget == IPC.D(211388))
            {
                title = BEL.D[IPC.D(211409)];
            }
            if (String.IsNullOrEmpty(title)) title = BEL.D[IPC.D(211464)];
            try
            {
                Android.Widget.Toast.MakeText(Android.App.Application.Context, title, ToastLength.Long).Show();
            }
            catch (Exception ex)
            {
                // Any exception from building or showing the toast is passed to Debug rather than
                // rethrown.
                ex.Debug(null, true, false);
            }
        }

        private void OnLoadingStopped(object sender, EventArgs e)
        {
            // Returns early when there is no web view, so no JS call and no indicator change
            // happen in that case.
            if (this.webView == default(DWWebView)) return;
            this.webView.NotDestroyed(n => n.JS());
            this.HideActivityIndicator();
        }
        #endregion
        #region Web handling
        private Task<string> GetContentType(string url)
        {
            // An empty URL returns a null task instead of a task, so a caller that awaits this
            // result must check for null first.
            if (ICF.Z(url)) return null;
            var uri = new System.Uri(url);
            var request = System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;
            request.Method = IPC.D(109807);
            // With redirects followed, the content type is read from the final response, not from
            // the first hop.
            request.AllowAutoRedirect = true;
            try
            {
                return Task.Run(() =>
                {
                    try
                    {
                        // On Android versions before Lollipop, WebView cookies are held in memory
                        // until CookieSyncManager syncs them. Syncing here lets CookieManager
                        // return the current cookies.
                        if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                        {
                            global::Android.Webkit.CookieSyncManager.CreateInstance(this.webView.Context).Sync();
                        }
                        var cookies = global::Android.Webkit.CookieManager.Instance.GetCookie(url);
                        if (!ICF.Z(cookies))
                        {
                            // Forwards the web view's cookies for this URL so the request is sent
                            // with the same session as the page.
                            request.Headers.Add(IPC.D(586104), cookies);
                        }
                        using (var response = request.GetResponse())
                        {
                            // Every failure path inside the task yields String.Empty, and a
                            // missing content type is also mapped to String.Empty. A failed
                            // request therefore completes with an empty string rather than
                            // faulting or returning null.
                            return response.ContentType ?? String.Empty;
                        }
                    }
                    catch
                    {
                        return String.Empty;
                    }
                });
            }
            catch (Exception ex)
            {
                var entry = IIL.C(IPC.D(211543), new object[] { ex });
                return null;
            }
        }

        /// <summary>
        /// A synchronous variant of GetContentType that sends the same method to the URL but adds
        /// no cookies and does not set a redirect option. Any exception, including one for a
        /// malformed URL, returns string.Empty.
        /// </summary>
        private string ReadContentType(string url)
        {
            try
            {
                var request = WebRequest.Create(new System.Uri(url));
                request.Method = IPC.D(109807);
                using (var response = request.GetResponse())
                {
                    return response.ContentType;
                }

            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region Interface
        /// <summary>
        /// Back is handled only when there is no navigation bar and the web view passes jkm. It
        /// steps back one entry at a time, and the loop runs only while the index is at least 0 after
        /// decrementing. It returns true on the first step whose checked entry is not the compared
        /// URL. False leaves the back press to the caller.
        /// </summary>
        private bool HandleBackPressed()
        {
            if (!this.HasNavigationBar)
            {
                if (!this.webView.jkm())
                {
                    if (this.webView.CanGoBack())
                    {
                        var history = this.webView.CopyBackForwardList();
                        var index = history.CurrentIndex;
                        // Pre-decrementing means the current entry is never checked. For example,
                        // with CurrentIndex 3, the loop checks index 2, then 1, then 0, and calls
                        // GoBack once per check.
                        while ((index = index - 1) >= 0)
                        {
                            var page = history.GetItemAtIndex(index).Url;
                            this.webView.GoBack();
                            // Returns as soon as the entry just stepped onto is not the excluded
                            // URL. If that URL fills every earlier entry, the loop runs to index 0
                            // and the method returns false after all of those steps.
                            if (page != IPC.D(119295)) return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles screen rotations.
        /// </summary>
        /// <param name="newConfig">New configuration.</param>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            var orientation = newConfig.Orientation;
            switch (orientation)
            {
                // Landscape calls VS on the activity, when it is a CDF, and passes 0 to RS.D.
                // Every other orientation, including undefined, calls US and passes the item's R.D
                // instead.
                case Android.Content.Res.Orientation.Landscape:
                    ICF.D<CDF>(this.Activity, n => n.VS());
                    ((VR<OFF>)this).RS.D(0);
                    break;
                default:
                    ICF.D<CDF>(this.Activity, n => n.US());
                    ((VR<OFF>)this).RS.D(this.ApplicationItem.R.D);
                    break;
            }
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Up:
                    // Requests focus on press and release only when the view lacks it, so it does
                    // not ask for focus again while the view already has it.
                    if (!v.HasFocus)
                    {
                        v.RequestFocus();
                    }
                    break;
            }
            // Returning false leaves the event unconsumed, so the touched view still handles the
            // touch itself.
            return false;
        }
        #endregion
        #region Alert
        private void ShowAlert(string title = null, string message = null)
        {
            this.HideActivityIndicator();
            // The title argument is used when it is given. Otherwise the IPC.D(211783) text is
            // used, and the message argument is not used.
            var text = title ?? IPC.D(211783);
            var entry = IIL.Z(text, new object[0]);
        }
        #endregion
        public override void OnDestroyView()
        {
            // Unsubscribes OnPageLoaded from the web view's SS event before the base teardown, so
            // a page loading afterwards does not call back into this instance.
            this.webView.NotDisposed(n => n.SS -= this.OnPageLoaded);
            this.overlayView.U();
            base.OnDestroyView();
        }

        internal override void EL()
        {
            base.EL();
            string comment = AAL.D(this.ApplicationItem);
            // Without an address there is nothing to send, so the method stops after the base
            // call.
            if (string.IsNullOrEmpty(comment))
            {
                return;
            }
            var sb = new StringBuilder();
            sb.AppendLine(IPC.D(211875));
            sb.AppendLine();
            // The text is a fixed first line from IPC.D(211875), a blank line, and then the
            // address. For example, the address x gives the fixed line, an empty line and then x.
            sb.AppendLine(comment);

            this.StartActivity(AZF.C(sb.ToString(), BEL.D[IPC.D(211926)]));
        }

        /// <summary>
        /// Represents the bar with the back, forward and refresh buttons of a web view
        /// </summary>
        private sealed partial class NavigationBar : LinearLayout
        {
            private DWWebView webView;
            private bool isTransparent;
            private Style style;
            private DWButton previousButton;
            private DWButton nextButton;
            private DWButton refreshButton;

            public NavigationBar(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
            {
            }

            /// <summary>
            /// Style must be assigned first, because isTransparent reads it and ApplyStyle uses
            /// isTransparent. UpdateState runs again after C() so that the button states match the
            /// attached web view.
            /// </summary>
            public NavigationBar(Context context, DWWebView webView, Style style) : base(context)
            {
                this.Style = style;
                this.WebView = webView;
                // A color whose alpha is 10 or less (out of 255) counts as transparent. In that
                // case ApplyStyle uses a value derived from Color.White and 0.9f instead of the
                // style color.
                this.isTransparent = this.Style.D[IPC.D(93214)].A <= 10;
                this.ApplyStyle();
                this.C();
                this.UpdateState(null, null);
            }

            internal Style Style
            {
                get { return this.style; }
                private set { this.style = value; }
            }

            internal DWWebView WebView
            {
                get { return this.webView; }
                set
                {
                    // Unsubscribes from the previous web view before switching, so only the
                    // current view can trigger UpdateState. Assigning null only detaches.
                    this.DetachWebView();
                    this.webView = value;
                    this.AttachWebView();
                    this.UpdateState(null, null);
                }
            }

            internal DWButton PreviousButton
            {
                get { return this.previousButton; }
                private set { this.previousButton = value; }
            }

            internal DWButton NextButton
            {
                get { return this.nextButton; }
                private set { this.nextButton = value; }
            }

            internal DWButton RefreshButton
            {
                get { return this.refreshButton; }
                private set { this.refreshButton = value; }
            }

            internal bool CanGoBack
            {
                get { return AndroidExtensions.NotDestroyed<DWWebView, bool>(this.WebView, n => n.CanGoBack()); }
            }

            internal bool CanGoForward
            {
                get { return AndroidExtensions.NotDestroyed<DWWebView, bool>(this.WebView, n => n.CanGoForward()); }
            }

            internal bool CanRefresh
            {
                get { return true; }
            }

            private void Hide(bool animated = true)
            {
                this.Visibility = ViewStates.Gone;
            }

            private void Show(bool animated = true)
            {
                this.Visibility = ViewStates.Visible;
            }

            private void ApplyStyle()
            {
                this.SetBackgroundColor(!this.isTransparent ? this.Style.D[IPC.D(93214)] : DZF.D(Color.White, 0.9f));
                AndroidExtensions.D(this, 10);
                AndroidExtensions.C(this, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }

            internal void UpdateState(object sender = null, EventArgs e = null)
            {
                this.PreviousButton.NotDestroyed(n => this.SetButtonEnabled(n, this.CanGoBack));
                this.NextButton.NotDestroyed(n => this.SetButtonEnabled(n, this.CanGoForward));
                this.RefreshButton.NotDestroyed(n => this.SetButtonEnabled(n, this.CanRefresh));
                // The bar is shown when any one of the three actions is available, and hidden only
                // when none is.
                if (this.CanGoBack || (this.CanGoForward || this.CanRefresh))
                {
                    this.Show(true);
                    return;
                }
                this.Hide(true);
            }

            private void SetButtonEnabled(DWButton button, bool enabled)
            {
                if (!button.jkm())
                {
                    // Animates only when the state actually changes, so repeated UpdateState calls
                    // do not restart the animation.
                    if (button.Enabled != enabled)
                    {
                        button.Enabled = enabled;
                        // Enabling animates the IPC.D(108594) property from 0.45 to 1, and
                        // disabling animates it from 1 to 0.45, each over 100 milliseconds.
                        var from = enabled ? 0.45f : 1f;
                        var to = enabled ? 1f : 0.45f;
                        var animator = ObjectAnimator.OfFloat(button, IPC.D(108594), new float[] { from, to });
                        animator.SetDuration(100L).Start();
                    }
                }
            }

            private void OnPreviousClicked(object sender, EventArgs e)
            {
                if (this.CanGoBack)
                {
                    // The button is disabled at once so that repeated taps cannot queue several
                    // navigations. UpdateState enables it again from the web view's JS event.
                    this.SetButtonEnabled(this.PreviousButton, false);
                    this.WebView.NotDestroyed(n => n.GoBack());
                }
            }

            private void OnNextClicked(object sender, EventArgs e)
            {
                if (this.CanGoForward)
                {
                    this.SetButtonEnabled(this.NextButton, false);
                    this.WebView.NotDestroyed(n => n.GoForward());
                }
            }

            private void OnRefreshClicked(object sender, EventArgs e)
            {
                if (this.CanRefresh)
                {
                    this.SetButtonEnabled(this.RefreshButton, false);
                    // Refresh calls US on the web view, because CanRefresh always returns true.
                    this.WebView.NotDestroyed(n => n.US());
                }
            }

            private void AttachWebView()
            {
                this.WebView.NotDestroyed(n => n.JS += this.UpdateState);
            }

            private void DetachWebView()
            {
                this.WebView.NotDestroyed(n => n.JS -= this.UpdateState);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Setting WebView to null goes through the setter, which unsubscribes
                    // UpdateState from the web view's JS event before the reference is dropped.
                    this.WebView = null;
                    this.Style = null;
                    AndroidExtensions.U(this);
                }
                base.Dispose(disposing);
            }
        }
    }
}
