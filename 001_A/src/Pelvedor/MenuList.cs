/*
 * Shows an item's visible children as a list, optionally topped by an HTML header built from the
 * item's "Tekst" value and its style colours. Setup runs once the activity is wired: it adds the
 * header, then reports the data task as initialized, started and completed around filling the data
 * source. Clicking a row stores the first visible position so OnResume can scroll back there, then
 * opens the matching child.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Pelvedor.Core.Interfaces;
using Java.Lang;
using Newtonsoft.Json;
using static Android.Widget.AdapterView;
using String = System.String;

namespace Pelvedor
{
    [Widget("Menu", 0, "default")]
    [Widget("Menu", 3, "infinity")]
    [Widget("TableWithHeader")]
    class MenuList : BaseListActivity<ApplicationItem>
    {
        #region Data

        /// <summary>
        /// First visible row, saved on each click and restored in OnResume; it starts at the top.
        /// </summary>
        int currentPosition = 0;

        #endregion

        
        public MenuList(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {}

        /// <summary>
        /// Rows are captioned by Caption and keyed by Id as text; the header and
        /// single-row-with-image layouts go to the base list.
        /// </summary>
        public MenuList() : base(i => i.Caption, null, i => i.Id.ToString(), null, Resource.Layout.Header, Resource.Layout.TableViewCellSingleWithImage)
        {}

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            Setup();
        }

        public override void OnResume()
        {
            base.OnResume();
            ListView.SetSelection(currentPosition);
        }

        void Setup()
        {
            var text = ApplicationItem["Tekst"];

            if (!String.IsNullOrEmpty(text))
            {
                // Add header
                var header = new WebView(Context)
                {
                    LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent)
                };
                header.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                // Placeholders: {0} body colour, {1} link colour, {2} the decoded text with
                // newlines turned into <br />, {3} image border colour; doubled braces are literal
                // CSS braces. An ImageBorder colour whose ARGB value is 0 falls back to black.
                String data = String.Format(@"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8""></head><body style=""padding:10px; color:{0}; margin:0px;  font-size:14px;""><div id=""divid"">{2}</div><style type=""text/css"">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>",
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor),
                    System.Web.HttpUtility.HtmlDecode(text).Replace("\n", "<br />"),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.Colors["ImageBorder"].ToArgb() == 0 ? global::Android.Graphics.Color.Black : ApplicationItem.Style.Colors["ImageBorder"]));


                header.LoadDataWithBaseURL(null, data, "text/html", "UTF-8", null);
                // As a list header it scrolls with the rows.
                ListView.AddHeaderView(header);
            }

            DataTaskInitialized();
            DataTaskStarted();
            // AppInfo children and hidden children are left out; the rest are sorted by Order,
            // with Caption breaking ties.
            var visibleItems = this.ApplicationItem.Children.Where(i => i.Widget != "AppInfo" && i.Visible);

            SetDataSource(visibleItems.OrderBy(i => i.Order).ThenBy(x => x.Caption).ToList());

            // Row images are switched on only when at least one item has an Image; otherwise
            // GetImage keeps whatever the base list set.
            if (DataSource.Count(i => !String.IsNullOrEmpty(i.Image)) > 0)
                GetImage = i => !String.IsNullOrEmpty(i.Image) ? i.Image : String.Empty;

            DataTaskCompleted();
        }

        public override void ItemClick(object sender, ItemClickEventArgs e)
        {
            currentPosition = ListView.FirstVisiblePosition;

            // The clicked view's tag carries the child Id as text and is matched against all
            // children. If nothing matches, FirstOrDefault yields null and that null is passed to
            // CreateIntent.
            StartActivity(UIManager.CreateIntent(Context, this.ApplicationItem.Children.FirstOrDefault(child => child.Id.ToString() == (e.View.Tag as SingleListItemWithImage).Tag.ToString())));
        }

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem item)
        {
            MenuLayoutData.PreInitializeMenuWidget(item);
        }
    }
}
