/*
 * Shows a list of SXH items, with a WebView header above them when HTML is stored under setting
 * 194199. TH first builds that header, wrapping the decoded HTML in a format string with the
 * style's body colour, link colour and one further colour, and then passes the application item's
 * children to LC. DJ forwards a holder's data object to QD, and PreInitializeWidget leaves item
 * preparation to BIZ.kdf.
 */
using System;
using Android.Runtime;
using Android.Webkit;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Adapter for web item
	/// </summary>
    internal partial class WebItemAdapter<T>: KV<SXH, Android.Widget.LinearLayout, T> where T: Java.Lang.Object, SK<SXH>
    {
        private WebView mContentView;

        public WebItemAdapter(int layoutId) : this(layoutId, 2130903116)
        {
        }

        public WebItemAdapter(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        protected override void TH()
        {
            base.TH();
            this.CreateWebViewAsHeader();
            
            // Children are loaded only when both ApplicationItem and its Children are non-null.
            if (ApplicationItem != null)
            {
                if (ApplicationItem.Children != null)
                {
                    this.LC(ApplicationItem.Children);
                }
            }
        }

        private void CreateWebViewAsHeader()
        {
            string html = this[YWC.H(194199)];
            // No header is created when the setting is null or empty.
            if (!String.IsNullOrEmpty(html))
            {
                this.mContentView = new Android.Webkit.WebView(((WD)this).QD)
                {
                    // A list header needs AbsListView layout parameters; this one fills the width
                    // and sizes its height to its content.
                    LayoutParameters = new Android.Widget.AbsListView.LayoutParams(Android.Widget.AbsListView.LayoutParams.MatchParent, Android.Widget.AbsListView.LayoutParams.WrapContent)
                };

                // Transparent, so the list's own background shows behind the HTML.
                this.mContentView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                // The fourth colour falls back to Black when the style entry's integer value is 0.
                var cssString = String.Format(YWC.H(194210),
                    ApplicationItem.Style.BodyColor.ToHtmlString(false),
                    ApplicationItem.Style.LinkColor.ToHtmlString(false),
                    System.Web.HttpUtility.HtmlDecode(html).Replace(YWC.H(99683), YWC.H(137332)),
                    (((int)ApplicationItem.Style.H[YWC.H(194906)] == 0) ? Android.Graphics.Color.Black : ApplicationItem.Style.H[YWC.H(194906)]).ToHtmlString(false));

                this.mContentView.LoadDataWithBaseURL(null, cssString, YWC.H(121269), YWC.H(121337), null);

                ((KV<SXH, Android.Widget.LinearLayout, T>)this).QD.AddHeaderView(this.mContentView);
            }
        }

        protected override void DJ(T holder)
        {
            base.DJ(holder);
            
            ((WD)this).QD(holder.DataObject);
        }

        public static void PreInitializeWidget(SXH item)
        {
            BIZ.kdf(item);
        }
    }
}
