/*
 * Shows a web page in a WebView and, once the page reports a value, sets an Ok result and calls
 * GNA. ENA finds the WebView and ProgressBar. WNA then builds the URL from a format string, the
 * current API version, the app id from ApplicationItem, two fixed values and the comma-joined
 * permissions, and loads it through an XBJ client. That client gets HHA and HideProgress as
 * callbacks. HHA passes the value to USA.HHA.Z, whose completion runs OnCompleted, which hands
 * CloseWithResult to YI.XJ.
 */
using System;
using Android.App;
using Android.Views;
using Pelvedor;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
namespace A
{
    internal sealed class RBJ : VY<LinearLayout>
    {
        private WebView webView;

        private ProgressBar progressBar;

        private string[] permissions = new string[] {
            BIN.N(193187)};

        public RBJ() : base(2130903099, 2131427576)
        {
        }

        /// <summary>
        /// This must run before WNA and ApplyTheme, because both use webView without a null check.
        /// </summary>
        protected override void ENA()
        {
            base.ENA();
            this.webView = this.FHA<WebView>(2131427465);
            this.webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            this.webView.RequestFocus(Android.Views.FocusSearchDirection.Down);
            progressBar = this.FHA<ProgressBar>(2131427442);
        }

        /// <summary>
        /// Does nothing until ENA has set progressBar, and it swallows any exception thrown while
        /// changing the visibility.
        /// </summary>
        private void HideProgress()
        {
            try
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
            catch
            {
            }
        }

        protected override void WNA()
        {
            base.WNA();
            // Each permission is added with the BIN.N(133534) separator after it, and TrimEnd
            // later strips any ',' characters left at the end. A null or empty array leaves this
            // empty.
            string joined = string.Empty;
            if (this.permissions != null)
            {
                foreach (string text in this.permissions)
                {
                    joined = joined + text + BIN.N(133534);
                }
            }

            string appId = ApplicationItem[BIN.N(134435)];
            string format = BIN.N(192843);
            string apiVersion = FacebookHelper.GetCurrentApiVersion();
            object[] array = new object[] {
                apiVersion,
                appId,
                BIN.N(193075),
                BIN.N(193176),
                joined.TrimEnd(new char[] { ',' })
            };
            string url = string.Format(format, array);
            // The client is set before LoadUrl so that its callbacks already apply to this first
            // load.
            this.webView.SetWebViewClient(new XBJ(new Action<string>(this.HHA), new Action(this.HideProgress)));
            this.webView.LoadUrl(url);
            this.webView.RefreshDrawableState();
        }

        public void HHA(string value)
        {
            USA.HHA.Z(value, new Action(this.OnCompleted));
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            webView.SetBackgroundColor(Color.Transparent);
        }

        private void OnCompleted()
        {
            YI.XJ(new Action(this.CloseWithResult));
        }

        private void CloseWithResult()
        {
            ((LG)this).HHA(Result.Ok);
            GNA();
        }
    }
}
