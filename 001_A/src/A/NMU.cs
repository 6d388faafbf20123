/*
 * Generic list fragment that shows an item's children as rows of type TRow, with an optional HTML
 * header built the same way as in BMU. It forwards each tapped row's data object to TZI. QBI adds
 * the header before handing the children to ELI.
 */
namespace A
{
    using System;
    using System.Runtime;
    using Android.Content;
    using Android.Graphics;
    using Android.Gms.Common.Apis;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using Pelvedor;

    internal class NMU<TRow> : XS<ApplicationItem, LinearLayout, TRow> where TRow : Java.Lang.Object, YH<ApplicationItem>
    {
        private WebView headerView;

        public NMU(int layoutId)
            : base(layoutId, Resource.Layout.AMDatasetLayout)
        {
        }

        public NMU(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        protected override void QBI()
        {
            base.QBI();
            AddHeaderText();
            // Children are passed on only when both the item and its Children collection are
            // non-null.
            if (ApplicationItem != null)
            {
                if (ApplicationItem.Children != null)
                {
                    ELI(ApplicationItem.Children);
                }
            }
        }

        private void AddHeaderText()
        {
            // Unlike BMU, the header text is read through this fragment's own indexer rather than
            // the item's, and the created view is kept in headerView.
            string text = this[WEB.U(198260)];

            if (!string.IsNullOrEmpty(text))
            {
                headerView = new WebView(Context)
                {
                    LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };
                headerView.SetBackgroundColor(Color.Transparent);
                string html = string.Format(WEB.U(198271), ApplicationItem.Style.BodyColor.ToHtmlString(false), ApplicationItem.Style.LinkColor.ToHtmlString(false), System.Web.HttpUtility.HtmlDecode(text).Replace(WEB.U(96067), WEB.U(133972)), (((int)ApplicationItem.Style.Z[WEB.U(198967)] == 0) ? Android.Graphics.Color.Black : ApplicationItem.Style.Z[WEB.U(198967)]).ToHtmlString(false));
                headerView.LoadDataWithBaseURL(null, html, WEB.U(117500), WEB.U(117568), null);
                AX.AddHeaderView(headerView);
            }
        }

        protected override void RQI(TRow row)
        {
            base.RQI(row);
            TZI(row.DataObject);
        }

        public static void PreInitializeWidget(ApplicationItem item)
        {
            UHI.atq(item);
        }

        private static string GetCaption(ApplicationItem item)
        {
            // A null caption becomes an empty string before it is passed to WDI.Y.
            return WDI.Y(item.Caption ?? string.Empty);
        }

        private static string GetItemImage(ApplicationItem item)
        {
            return item.Image;
        }

        private static bool HasListedWidget(ApplicationItem item)
        {
            // Compares against the same widget value that BMU and GMU exclude from their child
            // lists.
            return item.Widget != WEB.U(91097);
        }

        /// <summary>
        /// Caption here and Order below are the same two keys that BMU and GMU sort children by.
        /// </summary>
        private static object GetCaptionKey(ApplicationItem item)
        {
            return item.Caption;
        }

        private static object GetOrderKey(ApplicationItem item)
        {
            return item.Order;
        }
    }
}
