/*
 * Lists an app item's visible children in a list view with a parent image and an optional HTML
 * description header. During OnCreate, it adds the header, applies data and colors, fills the list
 * and turns on row images only if some item has one. When an item is tapped, the list's first
 * visible position is saved and the matching child is opened through an item intent. OnResume
 * scrolls back to the saved position.
 */
using System;
using System.Linq;
using System.Web;
using Android.OS;
using Android.Webkit;
using Android.Widget;

namespace Pelvedor
{
    [Widget("Menu", 3, "infinity")]
    [Widget("TableWithHeader")]
    [Widget("Menu", 0, "default")]
    internal sealed class SubMenuItem : ListViewWithParentImage<AppItem>
    {
        /// <summary>
        /// Saved in OnItemClick and restored in OnResume, so the list returns to where it was after
        /// the opened item is closed; it is zero before the first tap.
        /// </summary>
        int scrollPosition;

        public SubMenuItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        public override void OnCreate(Bundle outState)
        {
            base.OnCreate(outState);
            AttachTextZeichnen();
        }

        public override void OnResume()
        {
            base.OnResume();
            this.FList.SetSelection(scrollPosition);
        }

        void AttachTextZeichnen()
        {
            var _description = ApplicationItem[Literals.Get(65547)];
            if (!string.IsNullOrEmpty(_description))
            {
                var webView = new global::Android.Webkit.WebView(this.Activity);
                webView.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
                webView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                // A configured text color of zero counts as unset and falls back to black.
                var _textColor = (int)ApplicationItem.Style.Colors[Literals.Get(66254)] == 0 ? global::Android.Graphics.Color.Black : ApplicationItem.Style.Colors[Literals.Get(66254)];
                var _html = string.Format(Literals.Get(65558),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor, false),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor, false),
                    HttpUtility.HtmlDecode(_description).Replace(Literals.Get(2754), Literals.Get(2757)),
                    AndroidExtensions.ToHtmlString(_textColor, false));
                webView.LoadDataWithBaseURL(null, _html, Literals.Get(30681), Literals.Get(30749), null);
                // The header is added before the data source is started, so it appears above the
                // rows.
                this.FList.AddHeaderView(webView);
            }

            this.SetData();
            this.SetColor();

            // Uses the same filter and sort as the other menus: it drops one widget type and
            // hidden items, then sorts by Order and then Caption.
            var _dataSource = this.ApplicationItem.Children.Where(item => item.Widget != Literals.Get(110328) && item.Visible).OrderBy(item => item.Order).ThenBy(item => item.Caption).ToList();
            this.BeginDataSource(_dataSource);
            
            // The image selector is set only when at least one list item has an image; empty image
            // values map to an empty string.
            if (this.FList.Count(item => !string.IsNullOrEmpty(item.Image)) > 0)
            {
                this.GetImage = item => string.IsNullOrEmpty(item.Image) ? string.Empty : item.Image;
            }
            this.GetObjectDescription();
        }

        public override void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            //remember scroll position
            scrollPosition = this.FList.FirstVisiblePosition;
            // Finds the child by comparing its id with the tapped view's tag, both as strings;
            // when nothing matches, null is passed on to the intent builder.
            var _selectedObject = ApplicationItem.Children.FirstOrDefault(item => item.Id.ToString() == (e.View.Tag as TagHolder).Tag.ToString());
            StartActivity(AppHost.CreateItemIntent(this.Activity, _selectedObject));
        }

        public static void PreInitializeWidget(AppItem item)
        {
            WidgetSettings.PreInitialize(item);
        }
    }
}
