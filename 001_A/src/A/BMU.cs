/*
 * Shows an item's visible children as a list, optionally topped by an HTML header rendered in a
 * WebView, and opens the tapped child in a new activity. OnCreate builds the list once. RQI
 * records the first visible row before navigating, so OnResume can scroll back to it.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.Content.Res;
    using Android.Support.V7.Widget;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using Pelvedor;
    using Newtonsoft.Json;

    [UCU("TableWithHeader")]
    [UCU("Menu", 3, "infinity")]
    [UCU("Menu", 0, "default")]
    internal sealed class BMU : WC<ApplicationItem>
    {
        private int scrollPosition;

        public BMU(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            InitializeList();
        }

        public override void OnResume()
        {
            base.OnResume();
            AX.SetSelection(scrollPosition);
        }

        private void InitializeList()
        {
            // The header is added only when this argument is non-empty; otherwise the list starts
            // directly with its rows.
            string text = ApplicationItem[WEB.U(198260)];
            if (!string.IsNullOrEmpty(text))
            {
                WebView headerView = new WebView(Context)
                {
                    LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };
                headerView.SetBackgroundColor(Color.Transparent);
                // The format receives four values in order: the body color, the link color, the
                // HTML-decoded header text with one substring replaced, and a fourth style color
                // that falls back to black when its integer value is zero.
                string html = string.Format(WEB.U(198271), ApplicationItem.Style.BodyColor.ToHtmlString(false), ApplicationItem.Style.LinkColor.ToHtmlString(false), System.Web.HttpUtility.HtmlDecode(text).Replace(WEB.U(96067), WEB.U(133972)), (((int)ApplicationItem.Style.Z[WEB.U(198967)] == 0) ? Android.Graphics.Color.Black : ApplicationItem.Style.Z[WEB.U(198967)]).ToHtmlString(false));
                headerView.LoadDataWithBaseURL(null, html, WEB.U(117500), WEB.U(117568), null);
                AX.AddHeaderView(headerView);
            }

            CRI();
            NLI();

            // Hidden children and those with the excluded widget value are dropped, then the rest
            // are sorted by Order with Caption breaking ties; e.g. (2,B), (1,Z), (1,A) become A,
            // Z, B.
            List<ApplicationItem> children = ApplicationItem.Children
                .Where(child => child.Widget != WEB.U(91097) && child.Visible)
                .OrderBy(child => child.Order)
                .ThenBy(child => child.Caption)
                .ToList();

            KLI(children);
            // GetImage is assigned only when at least one item has an image; items without one map
            // to an empty string.
            if (Items.Count(child => !string.IsNullOrEmpty(child.Image)) > 0)
            {
                GetImage = child => string.IsNullOrEmpty(child.Image) ? string.Empty : child.Image;
            }
            ULI();
        }

        public static void PreInitializeWidget(ApplicationItem item)
        {
            UHI.atq(item);
        }

        public override void RQI(object sender, AdapterView.ItemClickEventArgs e)
        {
            scrollPosition = AX.FirstVisiblePosition;
            // The child is found by comparing its Id, as a string, with the Tag carried by the
            // clicked row's tag object.
            ApplicationItem selected = ApplicationItem.Children.FirstOrDefault(child => child.Id.ToString() == (e.View.Tag as WUU).Tag.ToString());
            StartActivity(WE.XU(Context, selected));
        }

        private static string GetCaption(ApplicationItem item)
        {
            return item.Caption;
        }

        private static string GetId(ApplicationItem item)
        {
            return item.Id.ToString();
        }
    }
}
