/*
 * Shows order details in a web view and routes both the back key and an added action-bar button to
 * one handler. While the fragment is between JLL and GLL, BackNavigationHandler is subscribed to
 * AV.O. The handler unsubscribes itself, calls GME.D with the context and then BOL, and reports
 * the back press as handled. TOL configures the web view, and IOL loads the DownloadURL value into
 * it and swaps the action bar's back button for the added button.
 */
using System;
using Android.Runtime;
using Android.Webkit;
using Pelvedor;

namespace A
{
    [QVE(2131427447)]
    [KVE(2130903079)]
    sealed class OrderDetailsFragment : PW
    {
        public OrderDetailsFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public OrderDetailsFragment()
        {
        }

        [FVE(2131427465)]
        protected DWWebView wvContent { get; set; }

        protected override void TOL()
        {
            base.TOL();
            wvContent.WSL = GPO.O(83066);
            WebSettings settings = wvContent.Settings;
            // With both settings off, the page is laid out at the web view's own width instead of
            // a wide viewport zoomed out to fit.
            settings.LoadWithOverviewMode = false;
            settings.UseWideViewPort = false;
        }

        protected override void IOL()
        {
            base.IOL();
            AddViews();
        }

        public override void JLL()
        {
            base.JLL();
            AV.O += BackNavigationHandler;
        }

        public override void GLL()
        {
            base.GLL();
            AV.O -= BackNavigationHandler;
        }

        private bool BackNavigationHandler()
        {
            // Unsubscribing first keeps a later back press from reaching this handler again.
            AV.O -= BackNavigationHandler;
            GME.D(ctx);
            BOL();

            return true;
        }

        void AddViews()
        {
            wvContent.LoadData(DownloadURL, false);

            AndroidExtensions.NotDestroyed(AMActionBar, ab => _Init(ab));
        }

        internal string src
        {
            get { return this[GPO.O(166777)]; }
        }

        internal string DownloadURL
        {
            get { return this[GPO.O(166804)]; }
        }

        void _Init(Pelvedor.Controls.ActionBar.AMActionBar actionbar)
        {
            actionbar.RemoveBackButton();
            var addedButton = actionbar.AddButton(DCL.D[GPO.O(172444)], this._NextStep);
        }

        private void _NextStep()
        {
            var backHandled = BackNavigationHandler();
        }
    }
}
