/*
 * List fragment that, in KQK, can put a WebView header above its list and then passes
 * ApplicationItem's children to AKK. The header is added only when the fragment's string value
 * under a looked-up key is non-empty, and it is loaded into a transparent WebView as a formatted
 * page. Tapping a row (ZQK) starts an activity for that row's data object.
 */
using System;
using System.Web;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using Pelvedor;

namespace A
{
    internal partial class HtmlHeaderListFragment<TItemView> : QM<DPI, Android.Widget.LinearLayout, TItemView> where TItemView : Java.Lang.Object, WJ<DPI>
    {
        private WebView headerView;

        /// <summary>
        /// Passes the caller's resource id, together with a fixed second value, to the two-argument
        /// constructor.
        /// </summary>
        public HtmlHeaderListFragment(int resourceId) : this(resourceId, 2130903118)
        {
        }

        public HtmlHeaderListFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void KQK()
        {
            base.KQK();

            // The header is added before AKK receives the children.
            AddHtmlHeader();

            // Children are passed only when both the item and its Children collection are
            // non-null; otherwise this call adds nothing to the list.
            if (ApplicationItem != null && ApplicationItem.Children != null)
            {
                this.AKK(ApplicationItem.Children);
            }
        }

        private void AddHtmlHeader()
        {
            string html = this[MBZ.I(65297)];
            if (!string.IsNullOrEmpty(html))
            {
                headerView = new WebView(Context)
                {
                    LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent)
                };
                headerView.SetBackgroundColor(Color.Transparent);

                // The template is filled with the body colour, the link colour, the HTML-decoded
                // text after a string replacement, and a fourth colour that becomes Black when the
                // stored value converts to integer 0.
                string page = string.Format(MBZ.I(65308),
                                            ApplicationItem.XE.BodyColor.ToHtmlString(false),
                                            ApplicationItem.XE.LinkColor.ToHtmlString(false),
                                            HttpUtility.HtmlDecode(html).Replace(MBZ.I(2754), MBZ.I(2757)),
                                            ((int)ApplicationItem.XE.G[MBZ.I(66004)] == 0 ? Color.Black : ApplicationItem.XE.G[MBZ.I(66004)]).ToHtmlString(false));

                headerView.LoadDataWithBaseURL(null, page, MBZ.I(30687), MBZ.I(30755), null);
                ((QM<DPI, Android.Widget.LinearLayout, TItemView>)this).RAK.AddHeaderView(headerView);
            }
        }

        protected override void ZQK(TItemView itemView)
        {
            base.ZQK(itemView);
            StartActivity(((WJ<DPI>)itemView).DataObject);
        }

        public static void PreInitializeWidget(DPI item)
        {
            NHI.aqo(item);
        }
    }
}
