/*
 * Routes a gallery menu item to one of three controllers and runs the screens they show.
 * FlickrController builds the rows for a list of items. On a tap, it creates a child item whose
 * controller depends on the "DisplayMode" setting and the tapped item's Widget, then starts an
 * activity for it. Its static PreInitializeWidget rewrites an item's settings and ControllerType
 * before display, with extra routing when the item has a single "CMSAlbum" or "Gallery" data
 * source. FlickrListController shows an album's entries in a GridView under a caption header, and
 * it queues the next page on the thread pool when the last cell is bound. GalleryController adds a
 * location line to each row and sends a selection either to a nested FlickrListController or to a
 * KTM screen. Handlers are attached while a screen is shown and detached on hide and on view
 * destruction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Pelvedor;
using Exception = System.Exception;
using AlertDialog = Android.App.AlertDialog;

namespace A
{
    /// <summary>
    /// The three named values are the same DisplayMode strings that MPT and PreInitializeWidget
    /// compare against when they pick a controller.
    /// </summary>
    [AT("foto2", 1, "Lijst")]
    [AT("foto2")]
    [AT("foto2", 3, "Slideshow")]
    [AT("foto2", 2, "Polaroid")]
    internal sealed class FlickrController : CK<XGM>
    {
        private TYM album;

        public FlickrController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void PPT()
        {
            base.PPT();
            this.DLT();
        }

        /// <summary>
        /// Looks up the title, subtitle and image views by resource id and colours the two texts
        /// from the item's style. It stores them in a GO holder on the view's Tag, so the row views
        /// are found once per created view rather than on every bind.
        /// </summary>
        public override void GMT(ref View view)
        {
            GO holder = new GO { Title = view.FindViewById<TextView>(2131493114), SubTitle = view.FindViewById<TextView>(2131493131), Image = view.FindViewById<DWImageView>(2131493113) };
            holder.Title.SetTextColor(ApplicationItem.Style.TitleColor);
            holder.SubTitle.SetTextColor(ApplicationItem.Style.BodyColor);
            // The lambda captures this row's holder, so each SB firing frames only this row's
            // image: a 2 px stroke in a colour derived from BodyColor, with 7 px padding.
            holder.Image.SB += (sender, loaded, drawable) => this.SetImageBorder(holder.Image, XQ.T(this.ApplicationItem.KC.BodyColor, 0.2f), 2, 7);
            view.Tag = holder;
        }

        /// <summary>
        /// Frames an image by giving it a white GradientDrawable background with a coloured stroke
        /// and, optionally, padding that insets the picture. With borderWidth 2 and padding 7, the
        /// stroke takes the outer 2 px and 5 px of white show between it and the image.
        /// </summary>
        private void SetImageBorder(Android.Widget.ImageView imageView, Android.Graphics.Color color, int borderWidth = 1, int padding = 0)
        {
            if (AndroidExtensions.G(imageView)) {
                return;
            }
            Android.Graphics.Rect bounds = new Android.Graphics.Rect();
            imageView.GetDrawingRect(bounds);
            Android.Graphics.Drawables.GradientDrawable background = new Android.Graphics.Drawables.GradientDrawable();
            background.SetColor((int)Android.Graphics.Color.White);
            // The background is sized from the view's current drawing rect, so the frame matches
            // the view's size at the moment the handler runs.
            background.SetSize(bounds.Width(), bounds.Height());
            background.SetStroke(borderWidth, color);
            // With zero padding, the view's existing padding is left as it is, and the image may
            // cover most of the frame.
            if (padding > 0) {
                imageView.SetPadding(padding, padding, padding, padding);
            }
            imageView.SetBackgroundDrawable(background);
            imageView.Invalidate();
        }

        /// <summary>
        /// Handles a tap on a row. The tapped XGM is read from IDT at the clicked position and a
        /// child item is created for it. An unknown DisplayMode falls back to FlickrListController,
        /// the same as GetViewControllerType. The child then receives the menu id and widget and,
        /// through OC, the tapped data. After that it may be adjusted by the tapped item's Widget.
        /// For example, DisplayMode "Slideshow" first picks KTM, but a tapped item with Widget
        /// "Gallery" then switches the controller to GalleryController.
        /// </summary>
        public override void MPT(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            XGM data = this.IDT[e.Position];
            if (data == null) {
                return;
            }
            NF nf = NF.J(string.Concat("316AF2FC-C008-4956-92D2-616335342C5F", ApplicationItem["DisplayMode"]));
            XGM item = null;
            string text = ApplicationItem["DisplayMode"];

            if(text == "Lijst")
            {
                nf = NF.PM("316AF2FC-C008-4956-92D3-616335342C5F", new object[0]);
                item = data.IC(data.Caption, typeof(FlickrListController), true, null, new KeyValuePair<string, string>[0]);
            }
            else if(text == "Slideshow")
            {
                item = data.IC(data.Caption, typeof(KTM), true, null, new KeyValuePair<string, string>[0]);
            }
            else if(text == "Polaroid")
            {
                item = data.IC(data.Caption, typeof(GalleryController), true, null, new KeyValuePair<string, string>[0]);
            }
            else
            {
                item = data.IC(data.Caption, typeof(FlickrListController), true, null, new KeyValuePair<string, string>[0]);
            }
            // No activity is started when IC returns null.
            if (item != null) {
                item["MenuId"] = ApplicationItem["MenuId"];
                item.Widget = ApplicationItem.Widget;
                item.OC(data);

                // The "Gallery" check comes second, so for that widget both SelectionType and the
                // controller set here override the display-mode choice.
                if (data.Widget == "CMSAlbum") { item["SelectionType"] = "CMSType"; }

                if (data.Widget == "Gallery")
                {
                    item["SelectionType"] = "DataSourceID";
                    item.ControllerType = typeof(GalleryController);
                }
                this.StartActivity(A.IS.GM(this.IDT, item));
            }
        }

        /// <summary>
        /// Maps a display mode to a controller type. Any other value, including null and the empty
        /// string, yields FlickrListController.
        /// </summary>
        private static System.Type GetViewControllerType(string displayMode)
        {
            if (displayMode == "Lijst")
                return typeof(FlickrListController);

            if (displayMode == "Slideshow")
                return typeof(KTM);

            if (displayMode == "Polaroid")
                return typeof(GalleryController);

            return typeof(FlickrListController);
        }

        /// <summary>
        /// Reports true when the list of sources is empty, or when its one source has the given
        /// WidgetId, compared ignoring case. A null DataSources collection and lists with two or
        /// more sources give false.
        /// </summary>
        private static bool HasNoContent(XGM item)
        {
            if (item.DataSources == null)
            {
                return false;
            }

            if (item.DataSources.Count == 0)
                return true;

            if (item.DataSources.Count == 1)
            {
                // Because Count is 1 here, FirstOrDefault only tests that single source.
                if (item.DataSources.FirstOrDefault(source => string.Equals(source.WidgetId, "DA83873B-AFDE-427A-BB36-E3A98765622A", System.StringComparison.OrdinalIgnoreCase)) != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Prepares an item's settings before its controller is created. The steps run in order and
        /// later ones may overwrite earlier ones: default style, the album lookup, the display-mode
        /// switch (skipped when the AlwaysLoad check passes), the first-source "CMSAlbum" rule, and
        /// last the single-source "Gallery" rule, which therefore always wins.
        /// </summary>
        public static void PreInitializeWidget(XGM item)
        {
            item["MenuDisplayStyle"] = "CPage";

            // A missing DisplayMode becomes the empty string, so the switch below reaches its
            // default case instead of switching on null.
            if (item["DisplayMode"] == null) {
                item["DisplayMode"] = string.Empty;
            }

            if (item.DataSources != null) {
                if (item.DataSources.Count == 1) {
                    // A single "CMSAlbum" source triggers a lookup by the item's id. If exactly
                    // one TYM entry comes back, the item is set to "List" mode with "LPage" style
                    // and gets that entry as its DataObject. Any non-null result sets AlwaysLoad
                    // to "True".
                    if (item.DataSources.First().Widget == "CMSAlbum") {
                        TYM tym = JRM.MitaDex.JM.amn(MQM.IDT(item).Id).FirstOrDefault();
                        if (tym != null) {
                            if (tym.Count == 1) {
                                item["DisplayMode"] = "List";
                                item["MenuDisplayStyle"] = "LPage";

                                item.DataObject = tym.FirstOrDefault();
                            }
                            item["AlwaysLoad"] = "True";
                        }
                    }
                }
            }

            // The switch runs only in this branch. A value of "List" is not one of its cases, so
            // it maps to FlickrListController through the default.
            if (!RT.R(item["AlwaysLoad"], false)) {
                switch (item["DisplayMode"]) {
                    case "Lijst":
                        NF.PM("316AF2FC-C008-4956-92D3-616335342C5F", new object[0]);
                        item.ControllerType = typeof(FlickrListController);
                        break;
                    case "Slideshow":
                        item.ControllerType = typeof(KTM);
                        break;
                    case "Polaroid":
                        item.ControllerType = typeof(GalleryController);
                        break;
                    default:
                        item.ControllerType = typeof(FlickrListController);
                        break;
                }

                NF.J("Widget had displayreference '{0}'", new object[] { item["DisplayMode"] });
            }

            NF.J("Set widget to {0}", new object[] { item["AlwaysLoad"] });

            // Items without sources keep whatever controller was chosen above.
            if (item.DataSources == null || item.DataSources.Count == 0) {
                return;
            }

            if (item.DataSources != null && item.DataSources.Count > 0) {
                // When the first source is a "CMSAlbum", the item selects by that source's
                // DataObjectID. With exactly one source, the controller is recomputed from
                // DisplayMode, so a single album in "Polaroid" mode gets GalleryController even
                // when the switch above was skipped. With several sources, the existing controller
                // stays.
                if (item.DataSources[0].Widget == "CMSAlbum") {

                    item["SelectionType"] = "DataSourceID";
                    item["DataObjectID"] = item.DataSources[0]["DataObjectID"];
                    item.ControllerType = item.DataSources.Count == 1 ? item.ControllerType = FlickrController.GetViewControllerType(item["DisplayMode"]) : item.ControllerType;
                }
            }

            // A lone "Gallery" source sets both update interval and cache duration to "0" and
            // always ends on GalleryController, because nothing after this step changes
            // ControllerType.
            if (item.DataSources != null && item.DataSources.Count == 1) {
                if (item.DataSources.First().Widget == "Gallery") {
                    item["SelectionType"] = "DataSourceID";
                    item["DataObjectID"] = item.DataSources.First()["DataObjectID"];
                    item["UpdateInterval"] = "0";
                    item["CacheDuration"] = "0";
                    item.ControllerType = typeof(GalleryController);
                }
            }
        }
    }

    /// <summary>
    /// Shows an album's entries as square cells in a GridView, with a title, series and description
    /// header taken from the album's name and description. Data arrives through events that are
    /// hooked up while the screen is shown.
    /// </summary>
    internal sealed class FlickrListController : DataWidgetBase<CMSListContent>
    {
        private CMSListContent album;
        private GridView gridView;
        private LinearLayout detailsLayout;
        private TextView emptyTextView;
        private TextView titleTextView;
        private TextView descriptionTextView;
        private TextView seriesTextView;
        private View leftDividerView;
        private View rightDividerView;
        private XGM navigationItem;
        private List<CMSListContent> data;
        private bool isClosed;
        private EU<CMSListContent> adapter;
        /// <summary>
        /// Set to 4 when DisplayMode is "List" and to 3 otherwise. It drives both SetNumColumns and
        /// each cell's width in CreateView.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Matches an optional leading «, a title that must end at a », and an optional series part
        /// that starts with "(" and four digits. For example, "«Harbour» (1234 set)" gives title
        /// "Harbour", series "(1234 set)" and year "1234". A name without » does not match.
        /// </summary>
        private static readonly Regex CaptionRegex = new Regex("^(?:«)?(?<title>.*)(?:»)\\s*(?<series>\\((?<year>\\d{4}).*)?$", RegexOptions.Compiled);
        private QNT scrollListener;
        private bool preventRefresh;
        /// <summary>
        /// Set before a page load is queued and cleared when it ends, so binding the last cell
        /// again meanwhile does not queue a second load.
        /// </summary>
        private bool isLoadingNextPage;

        public FlickrListController()
            : base(2130903152, 2131493001)
        {
        }

        /// <summary>
        /// Used by the Android runtime when it wraps an existing Java peer.
        /// </summary>
        public FlickrListController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Setting the value also copies it to the scroll listener's N when the listener exists.
        /// The listener created in OnViewCreated takes the stored value, so a value set before the
        /// view existed still reaches it.
        /// </summary>
        internal bool PreventRefresh
        {
            get { return this.preventRefresh; }
            set
            {
                this.preventRefresh = value;
                if (this.scrollListener != null)
                {
                    this.scrollListener.N = value;
                }
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (AndroidExtensions.G(this))
            {
                return;
            }

            // Data handlers are attached here, before the views are looked up, so loads started
            // early still reach OnDataReceived and OnLoadError.
            this.SubscribeDataEvents();

            this.gridView = this.FindView<GridView>(2131493256);
            this.emptyTextView = this.FindView<TextView>(Android.Resource.Id.Empty);
            this.detailsLayout = this.FindView<LinearLayout>(2131493105);
            this.titleTextView = this.FindView<TextView>(2131493072);
            this.descriptionTextView = this.FindView<TextView>(2131493073);
            this.seriesTextView = this.FindView<TextView>(2131493253);
            this.leftDividerView = this.FindView<View>(2131493254);
            this.rightDividerView = this.FindView<View>(2131493255);

            // The empty text view becomes the grid's EmptyView, so the grid shows it in place of
            // cells while the adapter holds no items.
            AndroidExtensions.NotDestroyed<GridView, View>(this.gridView, this.SetEmptyView);
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            this.emptyTextView.Text = LF.Y["MSG_NoItems"];

            if (this.ApplicationItem != null)
            {
                // The album that drives the header is read from the item under the "CMSAlbum" key.
                // When it is null, UpdateDetails hides the whole details layout.
                this.album = KZM.T<CMSListContent>(this.ApplicationItem, "CMSAlbum", null);

                this.columnCount = this.ApplicationItem["DisplayMode"] == "List" ? 4 : 3;

                this.gridView.SetNumColumns(this.columnCount);
            }
        }

        protected override void OnWidgetStart()
        {
            // The load is started without being awaited. Its results come back through the data
            // handlers, not through this call.
            this.AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);

            this.UpdateDetails();

            base.OnWidgetStart();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.scrollListener = new QNT(this.ContentView, this.gridView, () => this.PMT(), this.ApplicationItem.Style)
            {
                N = this.PreventRefresh
            };

            // Data that arrived before the view was created is shown now, since DisplayData
            // returns early while no view is available.
            if (this.data != null)
            {
                this.DisplayData();
            }
        }

        public override void OnShow()
        {
            base.OnShow();

            this.RegisterEvents();

            // Assigning the stored value to itself re-runs the setter, which pushes it into the
            // scroll listener again after the screen is shown.
            this.PreventRefresh = this.preventRefresh;

            this.AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
        }

        public override void OnHide()
        {
            this.UnregisterEvents();

            base.OnHide();
        }

        /// <summary>
        /// Clears the refresh and paging state, hides the indicator, and then checks whether the
        /// failure was a WebException. If the response body contains the "applicationexception:
        /// ds." marker, compared in lower case, the no-connection message is shown. Errors while
        /// reading the body are passed to Debug instead of being thrown.
        /// </summary>
        private void OnLoadError(object sender, UnhandledExceptionEventArgs e)
        {
            this.PreventRefresh = base.bjl != null ? base.bjl.CanRefresh : false;
            this.scrollListener.bk_ = false;
            this.HideActivityIndicator();

            if (e != null)
            {
                try
                {
                    System.Net.WebException ww = e.ExceptionObject as System.Net.WebException;
                    if (ww != null)
                    {
                        if (ww.Response != null)
                        {
                            string content = new System.IO.StreamReader(ww.Response.GetResponseStream()).ReadToEnd();
                            if (!string.IsNullOrEmpty(content))
                            {
                                if (content.ToLower().Contains("applicationexception: ds."))
                                {
                                    IS.YM(() => this.ShowMessage(LF.Y["FlickrControllerNoConnection"]));
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ex.Debug();
                }
            }
        }

        protected override void SetDataSource(ICollection<CMSListContent> items)
        {
            base.SetDataSource(items);

            // A List copy is kept because DisplayData, BindAdapter and OnItemClick all work from
            // this field.
            this.data = items.ToList();
        }

        private void UpdateDetails()
        {
            if (this.album == null)
            {
                this.detailsLayout.Visibility = ViewStates.Gone;
                return;
            }

            // When the caption pattern matches, the title and series are shown separately.
            // Otherwise the full name becomes the title and the series is cleared.
            Match match = FlickrListController.CaptionRegex.Match(this.album.Name);
            bool captionMatched = false;

            if (match != null)
            {
                if (match.Success)
                {
                    if (match.Groups.Count > 1)
                    {
                        AndroidExtensions.ajh(this.titleTextView, match.Groups["title"].Value ?? this.album.Name, true);
                        AndroidExtensions.ajh(this.seriesTextView, match.Groups["series"].Value ?? string.Empty, true);
                        captionMatched = true;
                    }
                }
            }

            if (!captionMatched)
            {
                AndroidExtensions.ajh(this.titleTextView, this.album.Name, true);
                AndroidExtensions.ajh(this.seriesTextView, string.Empty, false);
            }

            AndroidExtensions.ajh(this.descriptionTextView, this.album.Description, true);

            AndroidExtensions.G(this.descriptionTextView, this.descriptionTextView.Text);
            AndroidExtensions.G(this.seriesTextView, this.seriesTextView.Text);
        }

        internal void DisplayData()
        {
            if (this.isClosed || this.WI || this.data == null || !this.IsViewAvailable)
            {
                return;
            }

            // With no entries, the empty view shows the no-photos text. The adapter is still
            // bound, so the grid shows the empty view.
            if (this.data.Count == 0)
            {
                AndroidExtensions.ajh(this.emptyTextView, LF.Y["MSG_NoPhotos"], false);
            }

            IS.YM(this.BindAdapter);
        }

        /// <summary>
        /// Creates the ViewHolder for a new cell and makes its image square, with a side equal to
        /// the screen width divided by the column count, minus 5. For example, on a 1080 px wide
        /// screen with 3 columns, each image is 355 by 355.
        /// </summary>
        private void CreateView(ref View view)
        {
            if (this.isClosed || this.WI)
            {
                return;
            }

            GXM.T("SetEmptyView", view);

            YK holder = YK.N(view);

            FlickrListController.ViewHolder viewHolder = new FlickrListController.ViewHolder();
            viewHolder.Image = holder.N<DWImageView>(2131493139);
            viewHolder.Image.ShowDefaultImage = true;

            int itemWidth = ZY.N.Resources.DisplayMetrics.WidthPixels / this.columnCount - 5;

            viewHolder.Image.LayoutParameters = new LinearLayout.LayoutParams(
                           (int)YU.G(itemWidth, ComplexUnitType.Px), (int)YU.G(itemWidth, ComplexUnitType.Px));

            view.Tag = viewHolder;
        }

        private void BindView(int position, View view, CMSListContent item)
        {
            if (this.isClosed || this.WI)
            {
                return;
            }

            FlickrListController.ViewHolder holder = (FlickrListController.ViewHolder)view.Tag;

            // The entry's id is kept on the holder because OnItemClick finds the tapped entry by
            // this id, not by position.
            holder.ItemId = item.Id;

            if (!string.IsNullOrEmpty(item.Url))
            {
                string url = BIM.Y(item);

                try
                {
                    // A URL ending in "/s.jpg" has its last path segment replaced with "c" plus
                    // the same extension, so ".../abc/s.jpg" becomes ".../abc/c.jpg". The catch
                    // keeps a malformed URL from stopping the bind.
                    if (url.Contains("/s.jpg"))
                    {
                        url = url.Remove(url.LastIndexOf(@"/")) + @"/c" + System.IO.Path.GetExtension(url);
                    }
                }
                catch (Exception exception)
                {
                    exception.Debug();
                }

                holder.Image.ImageUrl = url;
            }
            else if (!string.IsNullOrEmpty(item.ImageId))
            {
                holder.Image.ImageUrl = item.ImageId;
            }

            // Binding the last cell asks for the next page. Position 0 is excluded, so a one-entry
            // grid does not trigger paging when it is drawn.
            if (position != 0 && this.adapter != null)
            {
                if (this.adapter.Count - 1 == position)
                {
                    this.LoadNextPage();
                }
            }
        }

        private void LoadNextPage()
        {
            // Paging is only tried when the data source is a NAM and no load is already running.
            if (this.WI || this.isClosed || this.isLoadingNextPage || bjl == null || !(bjl is NAM))
            {
                return;
            }

            this.isLoadingNextPage = true;
            ThreadPool.QueueUserWorkItem(this.LoadNextPageCallback);
        }

        /// <summary>
        /// The message is written to the empty text view, so it is what the grid shows when it has
        /// no cells.
        /// </summary>
        protected void ShowMessage(string message)
        {
            IS.YM(delegate
            {
                if (this.isClosed || this.WI)
                {
                    return;
                }

                AndroidExtensions.NotDestroyed<TextView, TextView>(this.emptyTextView, textView => AndroidExtensions.ajh(textView, message, true));
            });
        }

        private void RegisterEvents()
        {
            // Removing first keeps repeated OnShow calls from attaching the click handler twice.
            this.UnregisterEvents();

            this.gridView.ItemClick += this.OnItemClick;

            this.SubscribeDataEvents();
        }

        private void UnregisterEvents()
        {
            AndroidExtensions.NotDisposed<GridView>(this.gridView, grid => grid.ItemClick -= this.OnItemClick);

            this.UnsubscribeDataEvents();
        }

        public override void OnDestroyView()
        {
            // Handlers are removed before the fields are cleared, so a late event cannot reach the
            // nulled views or data.
            this.UnregisterEvents();

            if (this.bjl != null)
            {
                this.bjl = null;
            }

            AndroidExtensions.I(this.gridView);
            this.gridView = null;
            this.detailsLayout = null;
            this.emptyTextView = null;
            this.titleTextView = null;
            this.descriptionTextView = null;
            this.seriesTextView = null;
            this.album = null;
            this.leftDividerView = null;
            this.rightDividerView = null;
            this.navigationItem = null;
            this.data = null;
            
            base.OnDestroyView();
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            FlickrListController.ViewHolder holder = (FlickrListController.ViewHolder)e.View.Tag;
            // The tapped cell's id is matched as a string against the current data. When nothing
            // matches, OpenItem receives null and does nothing.
            string s = holder.ItemId.ToString();

            this.OpenItem(this.data.FirstOrDefault(item => item.Id.ToString() == s));
        }

        /// <summary>
        /// Reuses one child item for every tap. It is created on first use with KTM as its
        /// controller, and OC(null) runs on each tap before the new caption, widget, entry id and
        /// ExternalDataSourceID are set. Its caption is whatever the title view shows, so it
        /// follows the parsed album title.
        /// </summary>
        private void OpenItem(CMSListContent item)
        {
            if (item == null)
            {
                return;
            }

            if (this.navigationItem == null)
            {
                this.navigationItem = this.ApplicationItem.CreateChild(this.ApplicationItem.Caption, typeof(KTM), true, null);
            }

            this.navigationItem.OC(null);

            this.navigationItem.Caption = this.titleTextView.Text;
            this.navigationItem.Widget = this.ApplicationItem.Widget;
            this.navigationItem.DataObject = item.Id.ToString();
            this.navigationItem.Arguments["ExternalDataSourceID"] = item.ExternalDataSourceID;

            this.IDT(this.navigationItem);
        }

        protected void OnDataReceived(object sender, EventArgs e)
        {
            if (this.isClosed || this.WI)
            {
                return;
            }

            // Refresh is prevented only while the source can refresh, and the listener's bk_ flag
            // is cleared before the new data is displayed.
            this.PreventRefresh = bjl != null && bjl.CanRefresh;
            this.scrollListener.bk_ = false;
            this.HideActivityIndicator();
            this.DisplayData();
        }

        protected void OnLoadingStarted(object sender, EventArgs e)
        {
            if (this.isClosed || this.WI)
            {
                return;
            }

            // The indicator is shown only while no entries are displayed, so page loads do not
            // cover a grid that is already filled.
            if (this.data == null || this.data.Count == 0)
            {
                this.ShowActivityIndicator(null);
            }
        }

        protected void OnFirstLoadStarted(object sender, EventArgs e)
        {
            if (this.isClosed || this.WI)
            {
                return;
            }

            if (this.data == null || this.data.Count == 0)
            {
                this.ShowActivityIndicator(null);
            }

            // The handler detaches itself, so it runs once per subscription.
            this.EI -= this.OnFirstLoadStarted;
        }

        protected void UnsubscribeDataEvents()
        {
            this.EI -= this.OnFirstLoadStarted;
            this.QI -= this.OnLoadingStarted;
            this.KI -= this.OnDataReceived;
            this.UI -= this.OnLoadError;
        }

        protected void SubscribeDataEvents()
        {
            // Removing before adding leaves exactly one copy of each handler, even though both
            // Initialize and OnShow call this method.
            this.UnsubscribeDataEvents();

            this.EI += this.OnFirstLoadStarted;
            this.QI += this.OnLoadingStarted;
            this.KI += this.OnDataReceived;
            this.UI += this.OnLoadError;
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            this.titleTextView.SetTextColor(ApplicationItem.Style.TitleColor);
            this.seriesTextView.SetTextColor(ApplicationItem.Style.SubscriptColor);
            this.descriptionTextView.SetTextColor(ApplicationItem.Style.BodyColor);

            this.leftDividerView.SetBackgroundColor(ApplicationItem.Style.Colors["Divider", "Vertical"]);
            this.rightDividerView.SetBackgroundColor(ApplicationItem.Style.Colors["Divider", "Vertical"]);

            if (this.emptyTextView != null)
            {
                AndroidExtensions.G(this.emptyTextView, this.ApplicationItem.Style, "");
                this.emptyTextView.SetTextColor(ApplicationItem.Style.BodyColor);
                this.emptyTextView.SetBackgroundColor(ApplicationItem.Style.Colors["DividerStart"]);
            }
        }

        /// <summary>
        /// Returns the view it assigns so that it fits the function shape that NotDestroyed
        /// expects.
        /// </summary>
        private View SetEmptyView(GridView grid)
        {
            View emptyView = this.emptyTextView;
            grid.EmptyView = this.emptyTextView;
            return emptyView;
        }

        private void BindAdapter()
        {
            if (this.isClosed)
            {
                return;
            }

            // The first call creates the adapter with CreateView and BindView and attaches it to
            // the grid. Later calls only swap the adapter's V to the current list, unless
            // AndroidExtensions.G reports on the adapter.
            if (this.adapter == null)
            {
                this.adapter = new EU<CMSListContent>(this.IDT, 2130903150, this.data, this.CreateView, this.BindView);

                AndroidExtensions.NotDestroyed<GridView, IListAdapter>(this.gridView, grid => grid.Adapter = this.adapter);

                return;
            }

            if (!this.isClosed)
            {
                if (!AndroidExtensions.G(this.adapter))
                {
                    this.adapter.V = this.data;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. TCT is called only when the source reports MCT. The paging
        /// flag is cleared whether the call finishes or throws, so a failed page does not block
        /// later pages.
        /// </summary>
        private void LoadNextPageCallback(object state)
        {
            try
            {
                if (this.WI || this.isClosed)
                {
                    return;
                }

                this.isLoadingNextPage = true;

                if (base.bjl != null)
                {
                    NAM nam = base.bjl as NAM;

                    if (nam != null)
                    {
                        if (nam.MCT)
                        {
                            nam.TCT();
                        }
                    }
                }

                // The flag is cleared on normal completion; if TCT throws, the catch below
                // logs the exception and clears the flag as well.
                this.isLoadingNextPage = false;
            }
            catch (System.Exception ex)
            {
                NF.X(ex);
                this.isLoadingNextPage = false;
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag, which takes Java objects,
        /// and read back by the bind and click code.
        /// </summary>
        private sealed class ViewHolder : Java.Lang.Object
        {
            public DWImageView Image;
            public System.Guid ItemId;

            public ViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public ViewHolder()
            {
            }
        }
    }

    /// <summary>
    /// Shows rows with a location line and routes each selection by a key in the row's data object.
    /// It keeps a single child item that is reused across selections.
    /// </summary>
    internal sealed class GalleryController : PK<CMSListContent, LinearLayout, ETM<CMSListContent>>
    {
        public GalleryController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        private XGM navigationItem;

        internal override bool QTT {
            get {
                return false;
            }
        }

        protected override void PPT()
        {
            base.PPT();

            // The data load is started here without being awaited.
            this.CTT<object>(null, false).ConfigureAwait(false);
        }

        protected override void TPT(int position, ETM<CMSListContent> row, CMSListContent item)
        {
            base.TPT(position, row, item);

            string location;
            // Only a string value is used. A missing value or a value of another type gives an
            // empty location line.
            if(item["LocationDescription"] is string)
            {
                location = item["LocationDescription"] as string;
            } else { location = string.Empty; }
            row.IDT(location);
        }

        protected override void MPT(ETM<CMSListContent> row)
        {
            base.MPT(row);

            if (row.DataObject == null) {
                return;
            }

            string text;
            // A string under this key sends the user to a nested FlickrListController in "Lijst"
            // mode. That item selects by this string and receives the row's object as its
            // "CMSAlbum" argument. Without the key, the user goes to KTM with the entry's id.
            if ((text = (row.DataObject["Y2pGYjVhNHY0T1F4b"] as string)) != null) {
                if (this.navigationItem == null) {
                    this.navigationItem = this.ApplicationItem.IC(string.Empty, typeof(FlickrListController), true, null);
                }
                // The child item is reused across selections and may have been created for the
                // other branch, so its controller type is reset each time.
                if (this.navigationItem.ControllerType != typeof(FlickrListController)) {
                    this.navigationItem.ControllerType = typeof(FlickrListController);
                }
                this.navigationItem.Caption = this.ApplicationItem.Caption;
                this.navigationItem.Widget = this.ApplicationItem.Widget;
                this.navigationItem["DisplayMode"] = "Lijst";
                this.navigationItem["SelectionType"] = text;
                this.navigationItem.Arguments["CMSAlbum"] = row.DataObject;
                // AlwaysLoad is set to "True" on the item that YU.H returns before navigating.
                YU.H(this.ApplicationItem)["AlwaysLoad"] = "True";
                this.IDT(this.navigationItem);
            } else {
                if (this.navigationItem == null) {
                    this.navigationItem = this.ApplicationItem.IC(this.ApplicationItem.Caption, typeof(KTM), true, null);
                }
                if (this.navigationItem.ControllerType != typeof(KTM)) {
                    this.navigationItem.ControllerType = typeof(KTM);
                }
                this.navigationItem.Caption = this.ApplicationItem.Caption;
                this.navigationItem.Widget = this.ApplicationItem.Widget;
                this.navigationItem.DataObject = row.DataObject.Id.ToString();
                this.navigationItem.Arguments["ExternalDataSourceID"] = row.DataObject.ExternalDataSourceID;
                this.IDT(this.navigationItem);
            }
        }
    }
}
