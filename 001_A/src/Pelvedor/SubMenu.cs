/*
 * Shows an app item's children as a list of menu rows, with an optional HTML description shown as
 * a list header. SubMenu<T> rebuilds that header on each reload and then attaches the children as
 * list items. It also tracks the data object of every bound row holder. ListOfMenuItems adds row
 * styling read from the item's first matching data source: a fixed row height, a font size and
 * bold titles. It hides the row images when no item has an image.
 */
using System;
using System.Linq;
using System.Web;
using Android.Widget;
using Android.Graphics;
using Android.Webkit;
using Android.Views;

namespace Pelvedor
{
    [Widget("Menu", 2, "lijst")]
    internal sealed class ListOfMenuItems : SubMenu<ItemViewHolder<AppItem>>
    {
		//limit
        int heightLimit;
		//font size
        int fontSize;
        bool boldTitles;
		
        /// <summary>
        /// Starts as true, so images stay visible until UpdateModel has seen a non-null item list.
        /// </summary>
        bool showImages = true;

        public ListOfMenuItems()
            : base(2130903161)
        {
        }

        public ListOfMenuItems(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnReload()
        {
            base.OnReload();
            if (this.ApplicationItem == null)
            {
                AppLog.Write(Literals.Get(65412));
                return;
            }

            var _firstDataSource = GetFirstDataSource(this.ApplicationItem);
            if (_firstDataSource != null)
            {
                // The three styling values are read only when a matching data source exists;
                // otherwise they keep their defaults.
                Helpers.ParseStringToInt(_firstDataSource[Literals.Get(65507)], out heightLimit);
                Helpers.ParseStringToInt(_firstDataSource[Literals.Get(14915)], out fontSize);
                this.boldTitles = Helpers.ParseStringToBool(_firstDataSource[Literals.Get(65526)], false);
            }
        }

        internal override void UpdateModel()
        {
            if (this.Items != null)
                this.showImages = this.Items.Count(item => !string.IsNullOrEmpty(item.Image)) > 0;
            base.UpdateModel();
        }

        internal static AppItem GetFirstDataSource(AppItem item)
        {
            // Returns the first data source whose widget matches one name, compared
            // case-insensitively in the current culture; it returns null when there are no data
            // sources or none matches.
            if (item.DataSources != null && item.DataSources.Count > 0)
                return item.DataSources.FirstOrDefault(source => string.Equals(source.Widget, Literals.Get(562488), StringComparison.CurrentCultureIgnoreCase));
            return null;
        }

        protected override void OnPostPopulateItem(ItemViewHolder<AppItem> holder)
        {
            base.OnPostPopulateItem(holder);

            if (!showImages)
                holder.Image.Visibility = ViewStates.Gone;
            // The color overlay is turned on for every row, whether or not its image is shown.
            holder.ApplyImageColorOverlay = true;
        }
        
        protected override void OnPopulateItem(int position, ItemViewHolder<AppItem> holder, AppItem item)
        {
            base.OnPopulateItem(position, holder, item);
            if (heightLimit > 0)
            {
                var layoutParameters = holder.View.LayoutParameters;
                if (layoutParameters != null)
                {
                    // The height limit is converted to pixels and the params are reassigned so the
                    // view picks up the change.
                    layoutParameters.Height = LayoutHelper.ToPixels(heightLimit);
                    holder.View.LayoutParameters = layoutParameters;
                }
            }
            if (fontSize > 0)
            {
                // Scales the configured size to 85% and adds 2: a size of 20 gives (int)17.0 + 2 =
                // 19, and a size of 10 gives 8 + 2 = 10.
                holder.Title.TextSize = (int) (fontSize*0.85f) + 2;
            }
            if (boldTitles)
            {
                // Keeps the current typeface and only makes it bold.
                holder.Title.SetTypeface(holder.Title.Typeface, TypefaceStyle.Bold);
            }
        }
    }

    internal partial class SubMenu<T> : ListViewFragment<AppItem, global::Android.Widget.LinearLayout, T> where T : Java.Lang.Object, IDataViewHolder<AppItem>
    {
        global::Android.Webkit.WebView descriptionView;

        /// <summary>
        /// Passes a fixed second layout resource to the two-argument constructor.
        /// </summary>
        public SubMenu(int layoutId)
            : this(layoutId, 2130903118)
        { }

        public SubMenu(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        protected override void OnReload()
        {
            base.OnReload();
            // The header is rebuilt before the children are attached, so a description header
            // stays above the list rows.
            AttachTextZeichnen();
            if (ApplicationItem != null && ApplicationItem.Children != null)
            {
                this.AttachMenuItems(ApplicationItem.Children);
            }
        }

        void AttachTextZeichnen()
        {
            if (descriptionView != null)
            {
                // Removes the header left by an earlier reload, so repeated reloads do not stack
                // duplicate headers.
                this.FList.RemoveHeaderView(descriptionView);
                descriptionView = null;
            }
            var _description = this[Literals.Get(65547)];
            if (!string.IsNullOrEmpty(_description))
            {
                descriptionView = new global::Android.Webkit.WebView(this.Activity)
                {
                    LayoutParameters = new AbsListView.LayoutParams(-1, -2)
                };
                descriptionView.SetBackgroundColor(Color.Transparent);
                // A configured text color of zero counts as unset and falls back to black.
                var _textColor = (int)ApplicationItem.Style.Colors[Literals.Get(66254)] == 0 ? Color.Black : ApplicationItem.Style.Colors[Literals.Get(66254)];
                // Fills an HTML template with the body color, the link color, the HTML-decoded
                // description (with one substring replaced) and the text color.
                var _html = string.Format(Literals.Get(65558),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor, false),
                    AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor, false),
                    HttpUtility.HtmlDecode(_description).Replace(Literals.Get(2754), Literals.Get(2757)),
                    AndroidExtensions.ToHtmlString(_textColor, false));
                // Loads the HTML with no base URL and no history URL, using a fixed MIME type and
                // encoding.
                descriptionView.LoadDataWithBaseURL(null, _html, Literals.Get(30681), Literals.Get(30749), null);
                this.FList.AddHeaderView(descriptionView);
            }
        }

        protected override void OnHolderBound(T holder)
        {
            base.OnHolderBound(holder);
            // Each row is tracked as soon as its holder is bound to a data object.
            this.TrackDataObject(holder.DataObject);
        }

        public static void PreInitializeWidget(AppItem item)
        {
            WidgetSettings.PreInitialize(item);
        }
    }
}
