/*
 * Shows HTML text stored on the view in a web view and gives it a single close button. IN
 * configures the web view, and RF then runs ShowContent. ShowContent passes BodyHtml to the web
 * view and sets up the action bar, whose added button ends in CloseView.
 */
namespace Pelvedor
{
    using System;
    using global::Android.Runtime;
    using Pelvedor.Controls.ActionBar;
	using A;

    [OMF(2131427434)]
    [NMF(2130903077)]
    sealed class HtmlContentView : IP
    {
        RBF contentStructure;
        DWWebView webView;

        public HtmlContentView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HtmlContentView()
        {
        }

        [AMF(2131427451)]
        protected DWWebView wvContent
        {
            get { return webView; }
            set { webView = value; }
        }

        protected override void IN()
        {
            base.IN();
            wvContent.JP = XVA.G(83818);
            // Overview mode and the wide viewport are both turned off, so the page is laid out at
            // the web view's own width without zooming out.
            wvContent.Settings.LoadWithOverviewMode = false;
            wvContent.Settings.UseWideViewPort = false;
        }

        protected override void RF()
        {
            base.RF();
            ShowContent();
        }

        bool CloseView()
        {
            // Calls RIF.G with JP and then HF; OnCloseClick ignores the true result.
            RIF.G(JP);
            HF();
            return true;
        }

        void ShowContent()
        {
            wvContent.JP(BodyHtml, false);
            // The action bar is configured only through NotDestroyed, with SetupActionBar as the
            // callback.
            AndroidExtensions.NotDestroyed(AMActionBar, SetupActionBar);
        }

        internal string HeaderText
        {
            get { return this[XVA.G(164641)]; }
        }

        internal string BodyHtml
        {
            get { return this[XVA.G(164668)]; }
        }

        void SetupActionBar(AMActionBar actionBar)
        {
            // The back button is replaced by one labelled from MMN.G that leads to CloseView.
            actionBar.RemoveBackButton();
            actionBar.AddButton(MMN.G[XVA.G(170308)], OnCloseClick);
        }

        void OnCloseClick()
        {
            CloseView();
        }
    }
}
