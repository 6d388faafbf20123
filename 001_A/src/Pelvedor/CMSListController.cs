/*
 * Shows a grid of image tiles for a set of content entries, with a header built from an entry
 * handed in by the opening screen, and opens a detail page when a tile is tapped. Data arrives
 * through the base table controller's UpdateUI and is copied into _items. From there it is pushed
 * through the dispatcher into a GenericAdapter whose UpdateItem and UpdateChildView callbacks size
 * and fill each tile. Binding the last tile queues the next page on a thread pool thread when the
 * data source is paged. Load events from the base class drive the refresh control, the activity
 * indicator and the empty-view text; they are attached on activation and detached on deactivation
 * and view destruction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
    internal sealed class CMSListController : DWTableController<CMSListContent>
    {
        /// <summary>
        /// Splits a name such as "News(7)" into the text before the first parenthesis ("News") and
        /// the digits inside it ("7"). UpdateHeader uses these as caption and total.
        /// </summary>
        private static readonly Regex _codeRegex =
            new Regex("([^\\(]+)\\((\\d+)\\)", RegexOptions.Compiled);
        internal override bool ShouldShowTrackheader => false;
        public CMSListController()
            : base(Resource.Layout.CMSListController, Resource.Menu.CMSListController)
        {
        }

        public CMSListController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        CMSListContent _header;
        GridView _content;
        LinearLayout _headerContainer;
        TextView _captionBg;
        TextView _captionHeader;
        TextView _bodyHeader;
        TextView _totalHeader;
        View _headerSeparatorTop;
        View _headerSeparatorBottom;
        GotoYesNoController _openController;
        List<CMSListContent> _items;
        bool _clearing;
        GenericAdapter<CMSListContent> _adapter;
        int _columnsCount;
        RefreshControl _refreshControl;
        bool _refreshable;
        bool _isLoading;

        /// <summary>
        /// The value is kept apart from the refresh control because that control only exists after
        /// OnViewCreated. The setter applies the value straight away only when the control is
        /// already there.
        /// </summary>
        internal bool Refreshable {
            get {
                return _refreshable;
            }
            set {
                _refreshable = value;
                if (_refreshControl != null)
                {
                    _refreshControl.Enabled = value;
                }
            }
        }

        protected override void OnInitializeView()
        {
            base.OnInitializeView();
            if (this.IsDisposed())
            {
                return;
            }

            SubscribeEvents();

            _content = FindViewById<GridView>(Resource.Id.list);
            // The platform's empty-id view holds the "no data" and error messages. SetEmptyView
            // makes it the grid's empty view, so it shows whenever the adapter has no items.
            _captionBg = FindViewById<TextView>(global::Android.Resource.Id.Empty);

            _headerContainer = FindViewById<LinearLayout>(Resource.Id.containerHeader);
            _captionHeader = FindViewById<TextView>(Resource.Id.captionHeader);
            _bodyHeader = FindViewById<TextView>(Resource.Id.bodyHeader);
            _totalHeader = FindViewById<TextView>(Resource.Id.totalHeader);
            _headerSeparatorTop = FindViewById<View>(Resource.Id.imageSeparator);
            _headerSeparatorBottom = FindViewById<View>(Resource.Id.imageSeparator2);           

            View view = _content.NotDestroyed<GridView, View>(SetEmptyView);
        }

        protected override void OnLoadData()
        {
            base.OnLoadData();
            _captionBg.Text = AppResource.Strings["NoData"];

            if (ApplicationItem != null)
            {
                _header = ApplicationItem.Get<CMSListContent>("Header", null);
                // Landscape gives four tiles per row, otherwise three. UpdateItem divides the
                // screen width by this count, so it has to be set before any tile is created.
                _columnsCount = (ApplicationItem["Landscape"] == "True") ? 4 : 3;
                _content.SetNumColumns(_columnsCount);
            }
        }

        protected override void OnNotifyResourceAvailable()
        {
            // The refresh is not awaited, so UpdateHeader runs while data may still be loading.
            // The header depends only on _header, read in OnLoadData.
            var ignored = RefreshAsync<object>(null, false).ConfigureAwait(false);
            UpdateHeader();
            base.OnNotifyResourceAvailable();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The refresh control takes its Enabled state from the stored Refreshable value, which
            // may have been set before the control existed.
            _refreshControl = new RefreshControl(HostActivity, _content, Refresh, ApplicationItem.Theme);
            _refreshControl.Enabled = Refreshable;
            // When the view is recreated after data has already arrived, the grid is filled again
            // from _items without waiting for a new load.
            if (_items != null)
            {
                UpdateUI();
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();

            AttachEvents();
            // Reassigning the stored value pushes it onto the refresh control again after
            // reactivation.
            Refreshable = _refreshable;
            var ignored = RefreshAsync<object>(null, false).ConfigureAwait(false);
        }

        public override void OnDeactivated()
        {
            DetachEvents();
            base.OnDeactivated();
        }

        /// <summary>
        /// Runs on LoadFailed: it allows pull-to-refresh only when the data source can refresh and
        /// stops the loader. The error text is shown only for a WebException whose response body
        /// contains "NoMorePages" in any letter case; other failures leave the empty view as it
        /// was.
        /// </summary>
        void OnLoadFailed(object sender, System.UnhandledExceptionEventArgs e)
        {
            Refreshable = DataSource != null && DataSource.CanRefresh;
            _refreshControl.LoaderEnabled = false;
            HideActivityIndicator();

            if (e == null)
            {
                return;
            }
            try
            {
                var exception = e.ExceptionObject as System.Net.WebException;
                if (exception != null)
                {
                    if (exception.Response != null)
                    {
                        // Reading the response body can throw; any exception here is caught below
                        // and only logged.
                        var errorText = new StreamReader(exception.Response.GetResponseStream()).ReadToEnd();
                        if (!string.IsNullOrEmpty(errorText))
                        {
                            if (errorText.ToLower().Contains("NoMorePages".ToLower()))
                            {
                                Dispatcher.Dispatch(ShowErrorTextViewer);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.Debug(null, true, false);
            }
        }

        protected override void UpdateUI(ICollection<CMSListContent> items)
        {
            base.UpdateUI(items);
            // A separate list is kept for click lookups and for handing to the adapter.
            _items = items.ToList();
        }

        void UpdateHeader()
        {
            if (_header == null)
            {
                _headerContainer.Visibility = ViewStates.Gone;
                return;
            }

            // A name with no digits in parentheses fails the match, so the whole name becomes the
            // caption and the total is hidden.
            Match match = _codeRegex.Match(_header.Name);
            if (match != null && match.Success && match.Groups.Count > 1)
            {
                _captionHeader.UpdateText(match.Groups[1].Value ?? _header.Name, true);
                _totalHeader.UpdateText(match.Groups[2].Value ?? string.Empty, true);
            }
            else
            {
                _captionHeader.UpdateText(_header.Name, true);
                _totalHeader.UpdateText(string.Empty, false);
            }

            _bodyHeader.UpdateText(_header.Description, true);
            _bodyHeader.ShowIfHasText(_bodyHeader.Text);
            _totalHeader.ShowIfHasText(_totalHeader.Text);
        }

        void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tile's tag is the ItemViewHolder set in UpdateItem, and its Id is filled in
            // UpdateChildView. The id is matched as a string against _items; when nothing matches,
            // the tap is ignored.
            string id = ((ItemViewHolder)e.View.Tag).Id.ToString();
            ShowItemsNotes(_items.FirstOrDefault(i => i.Id.ToString() == id));
        }

        void ShowItemsNotes(CMSListContent itemmodel)
        {
            if (itemmodel == null)
            {
                return;
            }

            // The detail controller is created once and reused for later taps until OnDestroyView
            // clears it.
            if (_openController == null)
            {
                _openController = ApplicationItem.CreateController(ApplicationItem.Caption, typeof(CMSDetailController), true, null);
            }
            GotoYesNoController temp = _openController.Prepare(null);
            _openController.Caption = this._captionHeader.Text;
            _openController.Widget = ApplicationItem.Widget;
            _openController.DataObject = itemmodel.Id.ToString();
            _openController.Arguments["ExteranDataSourceID"] = itemmodel.ExternalDataSourceID;

            openPanel(_openController);
        }

        internal void UpdateUI()
        {
            // Nothing is drawn until data has arrived and the view exists. Both OnViewCreated and
            // OnAppeared call this, so whichever runs last fills the grid.
            if (_clearing || IsDisposing || _items == null || !IsViewAvailable)
            {
                return;
            }
            if (_items.Count == 0)
            {
                _captionBg.UpdateText(AppResource.Strings["NoData"], false);
            }

            Dispatcher.Dispatch(UpdateAdapter);
        }

        /// <summary>
        /// Adapter callback for a newly inflated tile: it stores an ItemViewHolder in the view's
        /// tag and makes the image square. On a 1080-pixel-wide screen with three columns the side
        /// is 1080 / 3 - 5 = 355 pixels.
        /// </summary>
        void UpdateItem(ref View convertView)
        {
            if (_clearing || IsDisposing)
            {
                return;
            }

            Tracer.Trace("UpdateCMSListItem", convertView);
            var viewHolder = ViewFinder.Get(convertView);
            var imageViewHolder = new ItemViewHolder();
            imageViewHolder.ImageView = viewHolder.Find<DWImageView>(Resource.Id.imageView);
            imageViewHolder.ImageView.ShowDefaultImage = true;
            int sideValue = MainApplication.Current.Resources.DisplayMetrics.WidthPixels / _columnsCount - 5;
            imageViewHolder.ImageView.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(
                (int)UIUtility.ToPixels(sideValue, ComplexUnitType.Px),
                (int)UIUtility.ToPixels(sideValue, ComplexUnitType.Px));
           
            convertView.Tag = imageViewHolder;
        }

        /// <summary>
        /// Adapter callback for each bind: it records the item id for OnItemClick and picks the
        /// image source, preferring Url over ImageId.
        /// </summary>
        void UpdateChildView(int position, View convertView, CMSListContent item)
        {
            if (_clearing || IsDisposing)
            {
                return;
            }
            var viewHolder = (ItemViewHolder)convertView.Tag;
            viewHolder.Id = item.Id;
            if (!string.IsNullOrEmpty(item.Url))
            {
                var temp = ContentUrlHelper.GetUrl(item);
                try
                {
                    // For asset URLs the 300 thumbnail suffix goes in before the extension, so
                    // ".../a.jpg" becomes ".../a" + suffix + ".jpg". A URL with no dot makes
                    // Remove throw; the catch logs it and the URL is used unchanged.
                    if (temp.Contains(ApiConstants.ApiResourceAssetId))
                    {
                        temp = temp.Remove(temp.LastIndexOf(".")) + ApiConstants.ApiResourceAssetIdThumbnails300 +
                               System.IO.Path.GetExtension(temp);
                    }
                }
                catch (System.Exception ex)
                {
                    ex.Debug(null, true, false);
                }

                viewHolder.ImageView.ImageUrl = temp;
            }
            else if (!string.IsNullOrEmpty(item.ImageId))
            {
                viewHolder.ImageView.ImageUrl = item.ImageId;
            }

            // Binding the last position requests the next page; with 20 items that is position 19.
            // A grid holding a single item (position 0) never triggers paging.
            if (position != 0 && _adapter != null)
            {
                if (_adapter.Count - 1 == position)
                {
                    LoadMoreData();
                }
            }
        }

        void LoadMoreData()
        {
            // _isLoading stops a second page request from being queued while one is running.
            if (IsDisposing || _clearing || _isLoading || DataSource == null || !(DataSource is IPagedResource))
            {
                return;
            }
            _isLoading = true;
            ThreadPool.QueueUserWorkItem(LoadMorePages);
        }

        protected void ShowErrorTextViewer(string message)
        {
            // The empty-view text is changed on the dispatcher, and only while the view is not
            // destroyed.
            Dispatcher.Dispatch(() =>
            {
                if (!_clearing && !IsDisposing)
                {
                    _captionBg.NotDestroyed<TextView, TextView>(view => view.UpdateText(message, true));
                }
            });
        }

        void AttachEvents()
        {
            // Detaching first keeps ItemClick and the load handlers from being attached twice when
            // OnActivated runs again.
            DetachEvents();
            _content.ItemClick += OnItemClick;
            SubscribeEvents();
        }

        void DetachEvents()
        {
            _content.NotDisposed<GridView>(RemoveItemClick);
            UnsubscribeEvents();
        }

        public override void OnDestroyView()
        {
            DetachEvents();
            if (DataSource != null)
            {
                DataSource = null;
            }
            _content.ReleaseView();
            _content = null;
            _headerContainer = null;
            _captionBg = null;
            _captionHeader = null;
            _bodyHeader = null;
            _totalHeader = null;
            _header = null;
            _headerSeparatorTop = null;
            _headerSeparatorBottom = null;
            // Clearing _openController means the next view creates a fresh detail controller.
            _openController = null;
            _items = null;
            _adapter = null;

            base.OnDestroyView();
        }

        protected void OnAppeared(object sender, System.EventArgs e)
        {
            if (_clearing || IsDisposing)
            {
                return;
            }
            Refreshable = DataSource != null && DataSource.CanRefresh;
            _refreshControl.LoaderEnabled = false;
            HideActivityIndicator();
            UpdateUI();
        }

        protected void OnLeaving(object sender, System.EventArgs e)
        {
            if (_clearing || IsDisposing)
            {
                return;
            }
            // Runs on LoadStarted: the activity indicator is shown only while nothing has loaded
            // yet, so reloads over existing tiles stay silent.
            if (_items == null || _items.Count == 0)
            {
                ShowActivityIndicator(null);
            }
        }

        protected void OnDisappeared(object sender, System.EventArgs e)
        {
            if (_clearing || IsDisposing)
            {
                return;
            }
            if (_items == null || _items.Count == 0)
            {
                ShowActivityIndicator(null);
            }
            // The handler removes itself from Leaving, so it runs once per subscription until
            // SubscribeEvents adds it again.
            Leaving -= OnDisappeared;
        }

        protected void UnsubscribeEvents()
        {
            Leaving -= OnDisappeared;
            LoadStarted -= OnLeaving;
            LoadSucceeded -= OnAppeared;
            LoadFailed -= OnLoadFailed;
        }

        protected void SubscribeEvents()
        {
            // Unsubscribing first means repeated calls from OnInitializeView and AttachEvents
            // leave each handler attached once.
            UnsubscribeEvents();
            Leaving += OnDisappeared;
            LoadStarted += OnLeaving;
            LoadSucceeded += OnAppeared;
            LoadFailed += OnLoadFailed;
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            _captionHeader.SetTextColor(ApplicationItem.Theme.TitleColor);
            _totalHeader.SetTextColor(ApplicationItem.Theme.SubscriptColor);
            _bodyHeader.SetTextColor(ApplicationItem.Theme.BodyColor);

            _headerSeparatorTop.SetBackgroundColor(ApplicationItem.Theme.Colors["Tables", "SeparatorColor"]);
            _headerSeparatorBottom.SetBackgroundColor(ApplicationItem.Theme.Colors["Tables", "SeparatorColor"]);

            if (_captionBg != null)
            {
                _captionBg.ApplyStyle(ApplicationItem.Theme, string.Empty);
                _captionBg.SetTextColor(ApplicationItem.Theme.BodyColor);
                _captionBg.SetBackgroundColor(ApplicationItem.Theme.Colors["BackColor"]);
            }
        }

        View SetEmptyView(GridView gridView)
        {
            gridView.EmptyView = _captionBg;
            return _captionBg;
        }

        void ShowErrorTextViewer()
        {
            ShowErrorTextViewer(AppResource.Strings["LoadDataError"]);
        }

        void UpdateAdapter()
        {
            if (_clearing)
            {
                return;
            }

            // The first call creates the adapter with the tile layout and both callbacks and
            // attaches it to the grid. Later calls only swap in the current _items.
            if (_adapter == null)
            {
                _adapter = new GenericAdapter<CMSListContent>(HostContext, Resource.Layout.CMSListCell, _items,
                                                              UpdateItem, UpdateChildView);
                var ignored = _content.NotDestroyed<GridView, IListAdapter>(SetAdapter);
                return;
            }
            if (!_clearing)
            {
                if (!_adapter.IsDisposed())
                {
                    _adapter.Items = _items;
                }
            }
        }

        IListAdapter SetAdapter(GridView gridView)
        {
            return gridView.Adapter = _adapter;
        }

        /// <summary>
        /// Runs on a thread pool thread queued by LoadMoreData. MoveNext is called only when the
        /// paged source reports more pages, and exceptions are reported rather than left on the
        /// pool thread.
        /// </summary>
        void LoadMorePages(object state)
        {
            try
            {
                if (IsDisposing || _clearing)
                {
                    return;
                }
                _isLoading = true;

                if (DataSource != null)
                {
                    var nextLoader = DataSource as IPagedResource;
                    if (nextLoader != null)
                    {
                        if (nextLoader.HasMorePages)
                        {
                            nextLoader.MoveNext();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ControllerUtility.ReportException(e);
            }
            finally
            {
                // Cleared on every exit, so LoadMoreData can request later pages.
                _isLoading = false;
            }
        }

        void RemoveItemClick(GridView gridView)
        {
            gridView.ItemClick -= OnItemClick;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag. The IntPtr constructor
        /// lets the runtime wrap an existing Java instance.
        /// </summary>
        private sealed class ItemViewHolder : Java.Lang.Object
        {
            public DWImageView ImageView;
            public Guid Id;

            public ItemViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public ItemViewHolder()
            {
            }
        }
    }
}
