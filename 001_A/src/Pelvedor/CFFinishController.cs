/*
 * Shows a thank-you message as HTML in a web view and adds a Done button to the action bar that
 * finishes the widget. Initialize sets the page template and viewport settings once, and then each
 * OnWidgetStart loads the "ThankYouMessage" value of the item and adds the button.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core.Interfaces;
using Pelvedor.Helpers;
using Pelvedor.UI;
using System;

namespace Pelvedor
{
    [AMLayout(Resource.Layout.widget_cfFinishController)]
    [AMRootID(Resource.Id.RootContainer)]
    internal class CFFinishController : WidgetBase
    {
        ApplicationItem child;

        [AMLayoutID(Resource.Id.wvContent)]
        protected DWWebView wvContent
        {
            get;set;
        }

        public CFFinishController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        public CFFinishController()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The {0} slot sits inside the head, ahead of the style block, and {1} receives the
            // body content. The doubled braces come out as single CSS braces under
            // string.Format-style formatting, and the image rule keeps pictures inside the view's
            // width.
            wvContent.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
            wvContent.Settings.LoadWithOverviewMode = false;
            // With overview mode and the wide viewport both off, the page is laid out at the
            // view's own width rather than zoomed out from a wider page.
            wvContent.Settings.UseWideViewPort = false;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            BuildForm();
        }

        internal string ThankYouTitle => this["ThankYouTitle"];
        internal string ThankYouMessage => this["ThankYouMessage"];

        void BuildForm()
        {
            // Contact passes the negation of IgnoreTheming as this second argument, so false here
            // matches the value that setting produces when it is true.
            wvContent.LoadHtml(ThankYouMessage, false);
            AMActionBar?.AddButton(L.S["Done"], ()=> Finish());
        }
    }
}
