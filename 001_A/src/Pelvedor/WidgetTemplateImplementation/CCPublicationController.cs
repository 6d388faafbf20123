/*
 * Shows a titled HTML page inside a widget. When the template has loaded, the title gets a
 * localized default text and the application's title color. The web view then gets a base URL and
 * loads HTML that is read from this controller's own indexer.
 */
using System;
using Pelvedor.Widgets.AndroidImplementation;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Pelvedor.AndroidImplementation;
using Pelvedor.DataModel;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Android.Widget;

namespace Pelvedor.WidgetTemplateImplementation
{
    [LayoutResource(2130903164)]
    [ContainerResource(2131427447)]
    sealed class CCPublicationController : WidgetControllerBase
    {
        private DWWebView _wvContent;
        private TextView _txtTitle;

        public CCPublicationController()
        {
        }
        protected CCPublicationController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [ViewResource(2131427465)]
        protected DWWebView wvContent
        {
            get { return _wvContent; }
            set { _wvContent = value; }
        }
        [ViewResource(2131427445)]
        protected TextView txtTitle
        {
            get { return _txtTitle; }
            set { _txtTitle = value; }
        }

        /// <summary>
        /// Read through this controller's indexer on every access. The registration controller
        /// below stores its conditions text on the item it opens with this controller type, using
        /// the same string-table key.
        /// </summary>
        protected string CONTENT_HTML_DEFAULT { get { return this[StringTable.Get(180244)]; } }
        protected string HEADER_TITLE_DEFAULT { get { return Localization.Texts[StringTable.Get(182777)]; } }

        protected override void OnAfterLoadTemplate()
        {
            base.OnAfterLoadTemplate();
            this.txtTitle.Text = HEADER_TITLE_DEFAULT;
            this.txtTitle.SetTextColor(ApplicationItem.ApplicationSettings.TitleColor);
            // The base URL is set before LoadHtml is called, so the page loads with it already in
            // place.
            wvContent.BaseUrl = StringTable.Get(83066);
            wvContent.LoadHtml(CONTENT_HTML_DEFAULT, false);
        }
    }

}
