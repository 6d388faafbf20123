/*
 * Displays the widget's WidgetContent setting as HTML, for instance the item opened after a
 * contact form is sent, and adds an "Update" toolbar button that calls ReloadData.
 */
using Android.App;
using Android.Views;
using Pelvedor.Controls.ActionBar;

namespace Pelvedor
{
    [Activity(
        Label = "HTML View",
        ConfigurationChanges = Consts.ScreenConfigurationChanges)]
    [LayoutResource(Resource.Layout.ContactFormMessage)]
    [ContentViewResource(Resource.Id.svMessage)]
    sealed class HtmlViewActivity : WidgetActivity
    {
        public HtmlViewActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public HtmlViewActivity()
        {
        }

        [BindLayout(Resource.Id.wvContent)]
        protected DWWebView wvContent { get; set; }

        protected override void OnCreateWidget()
        {
            base.OnCreateWidget();

            // Turns off overview mode and wide viewport so the content renders at its own width
            // instead of being zoomed out to fit.
            this.wvContent.BaseUrl = this.BaseUrl;
            this.wvContent.Settings.LoadWithOverviewMode = false;
            this.wvContent.Settings.UseWideViewPort = false;
        }

        protected override void OnBindLayout()
        {
            base.OnBindLayout();

            // Content is loaded on every layout bind, after the base bind has run.
            this.BindLayout();
        }

        void BindLayout()
        {
            this.wvContent.LoadHtml(this.WidgetContent, false);

            var actionBar = this.AMActionBar;
            if (actionBar != null)
            {
                // The button is added only when an action bar exists.
                var barButton = actionBar.AddButton(
                    this.LanguageDictionary["Update"],
                    this.ReloadData);
            }
        }

        internal string WidgetTitle
        {
            get
            {
                return this["WidgetTitle"];
            }
        }

        internal string WidgetContent
        {
            get
            {
                return this["WidgetContent"];
            }
        }
    }
}
