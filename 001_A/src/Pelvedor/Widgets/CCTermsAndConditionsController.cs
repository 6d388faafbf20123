/*
 * Shows a terms-and-conditions page: the title gets a localized heading in the style's title
 * colour, and the widget's TermsAndConditions value is loaded as HTML into a web view. All of this
 * happens in OnWidgetStart, using controls bound from the layout by their AMLayoutID attributes.
 */
using System;
using Android.Widget;
using L = System.L;
using Pelvedor.UI;
using Pelvedor.Framework;

namespace Pelvedor.Widgets
{
    [AMLayout(Resource.Layout.widget_cfFinishController_7f0a0083)]
	[AMRootID(Resource.Id.pageContainerList)]
    class CCTermsAndConditionsController : WidgetBase
	{
        [AMLayoutID(Resource.Id.ivLogo_7f0801e0)]
        protected DWWebView wvContent { get; set; }

        [AMLayoutID(Resource.Id.empty_view_7f0801d0)]
        protected TextView txtTitle { get; set; }

        public CCTermsAndConditionsController() : base()
        {}

        protected CCTermsAndConditionsController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership jni) : base(ptr, jni)
        {}

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            txtTitle.Text = TermsAndConditionsTitle;
            txtTitle.SetTextColor(ApplicationItem.Style.TitleColor);

            // Slot {0} sits in the head and {1} in the body div; the CSS braces are doubled as
            // composite-format escapes. Images are kept within the page width and long words wrap.
            wvContent.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
            wvContent.LoadHtml(TermsAndConditions, false);
        }

        /// <summary>
        /// Read through the widget's string indexer under the key TermsAndConditions.
        /// </summary>
        protected string TermsAndConditions => this["TermsAndConditions"];
        protected string TermsAndConditionsTitle => L.S["Terms and conditions"];
    }
}
