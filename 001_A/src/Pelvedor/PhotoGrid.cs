/*
 * Shows an album's photos as a grid of square thumbnails under an optional header of name, date
 * and description, and opens a tapped photo in Photo2Slider. Initialize wires the base's
 * data-source events and finds the views. ActivityDidWire sets the album and the column count, and
 * OnWidgetStart and OnShow ask the base to assign a data source. A finished data task rebinds
 * through BindData, which builds the adapter once and afterwards only swaps its elements. Binding
 * the last cell queues a request for more data when bjl implements ICanLoadMoreData. OnDestroyView
 * unwires events and clears the view, data and adapter fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
// Pelvedor Base
using Pelvedor;
using Android.Widget;
using View = Android.Views.View;
// Android
using Android.OS;
using Android.Views;
// Mitadex
using MitaDex;
using Java.Lang;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Threading;
using Pelvedor.Helpers.ListView;

namespace Pelvedor
{
    class PhotoGrid : DataWidgetBase<CMSListContent>
    {
        /// <summary>
        /// This child item is created once for Photo2Slider and reused, with OpenItem refreshing it
        /// for each tapped photo.
        /// </summary>
        ApplicationItem child;

        GridView gridView;
        TextView emptyView;

        LinearLayout linAlbumInfo;
        TextView tvTitle;
        TextView tvSubtitle;
        TextView tvDate;
        View sepOne;
        View sepTwo;

        /// <summary>
        /// The album is read from the "Album" argument. When it is null, the header is hidden.
        /// </summary>
        CMSListContent album;
        /// <summary>
        /// A List copy of the last data set. BindData hands it to the adapter, OnPhotoClick
        /// searches it by Id, and a null value makes BindData return early.
        /// </summary>
        List<CMSListContent> data;
        /// <summary>
        /// Splits a name such as "Trip[Spring]" into name "Trip" and date "Spring". A name without
        /// brackets falls to the second branch, so the date group stays empty. The atomic group
        /// keeps the first branch's match once it succeeds.
        /// </summary>
        static readonly Regex albumNameRegex = new Regex(@"(?>((?<name>.+)\[(?<date>.+)\])|(?<name>.+))", RegexOptions.Compiled);

        bool _destroyed;

        /// <summary>
        /// Created on the first BindData; later binds only replace its Elements.
        /// </summary>
        ObjectAdapter<CMSListContent> _adapter;

        /// <summary>
        /// Set in ActivityDidWire to 4 when "weergave" is "1" and 3 otherwise. FirstBind uses it to
        /// size the cells.
        /// </summary>
        int _columns;

        Helpers.ListView.PullToRefreshHandler _pullToRefreshHandler;
        bool _pullToRefreshEnabled;
        /// <summary>
        /// Stays set while a load-more request is queued or running, and ContinueLazyLoading
        /// returns while it is set.
        /// </summary>
        bool _loading;

        /// <summary>
        /// The cell tag: the image view plus the Id of the photo currently bound, which
        /// OnPhotoClick uses to find the tapped entry.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public DWImageView ImageView;
            public Guid ItemId;

            public ViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public ViewHolder()
            {
            }
        }

        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The flag is stored even before the handler exists. OnViewCreated and OnShow push the
        /// stored value onto the handler.
        /// </summary>
        internal bool PullToRefreshEnabled
        {
            get
            {
                return _pullToRefreshEnabled;
            }
            set
            {
                _pullToRefreshEnabled = value;

                if (_pullToRefreshHandler != null)
                {
                    _pullToRefreshHandler.Enabled = value;
                }
            }
        }

        public PhotoGrid() : base(Resource.Layout.activity_grid, Resource.Id.fragment_grid_background)
        {
        }

        public PhotoGrid(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Restores pull-to-refresh from bjl.CanRefresh, ends its loading state and hides the
        /// indicator. If the failure is a WebException with a response, the body is read. A body
        /// containing APINotAllowedError switches the empty text to the private-account message.
        /// Errors while reading the body are only logged.
        /// </summary>
        private void InternalHandleDataSourceUpdateFailed(object sender, UnhandledExceptionEventArgs e)
        {
            PullToRefreshEnabled = bjl != null && bjl.CanRefresh;
            _pullToRefreshHandler.Loading = false;

            HideActivityIndicator();

            if (e != null)
            {
                try
                {
                    if (e.ExceptionObject is WebException webException && webException.Response != null)
                    {
                        string responseText = new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd();

                        // Both sides are lowercased, so "apinotallowederror" matches as well.
                        if (!string.IsNullOrEmpty(responseText) && responseText.ToLower().Contains("APINotAllowedError".ToLower()))
                        {
                            UIManager.Execute(() =>
                            {
                                SetEmptyViewText(L.S["This account is private."]);
                            });
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    this.Debug(ex);
                }
            }
        }

        protected override void SetDataSource(ICollection<CMSListContent> data)
        {
            base.SetDataSource(data);
            // The List copy lets the grid look photos up by Id and pass a list to the adapter.
            this.data = data.ToList();
        }

        /// <summary>
        /// "Trip[Spring]" gives the title "Trip" and the date "Spring". "Trip" alone gives the
        /// title "Trip" and an empty date. The description and date views hide when their text is
        /// empty.
        /// </summary>
        private void SetupAlbumInfo()
        {
            if (album == null)
            {
                linAlbumInfo.Visibility = ViewStates.Gone;
            }
            else
            {
                var match = albumNameRegex.Match(album.Name);
                if (match != null && match.Success && match.Groups.Count > 1)
                {
                    tvTitle.SetNormalText(match.Groups["name"].Value ?? album.Name, true);
                    tvDate.SetNormalText(match.Groups["date"].Value ?? string.Empty, true);
                }
                else
                {
                    tvTitle.SetNormalText(album.Name, true);
                    tvDate.SetNormalText(string.Empty);
                }

                tvSubtitle.SetNormalText(album.Description, true);
                tvSubtitle.HideWhenStringIsNullOrEmpty(tvSubtitle.Text);
                tvDate.HideWhenStringIsNullOrEmpty(tvDate.Text);
            }
        }

        /// <summary>
        /// Reads the photo Id from the tapped cell's holder and finds the matching entry in data by
        /// comparing Id strings. When nothing matches, OpenItem returns without opening anything.
        /// </summary>
        private void OnPhotoClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string ItemId = ((ViewHolder)e.View.Tag).ItemId.ToString();
            OpenItem(data.FirstOrDefault(x => x.Id.ToString() == ItemId));
        }

        /// <summary>
        /// Uses the single child item. On each tap, CopyProperties(null) runs on it, then it takes
        /// the header title as caption, this widget's Widget, and the photo's Id as DataObject and
        /// its external id as an argument.
        /// </summary>
        private void OpenItem(CMSListContent item)
        {
            if (item == null)
            {
                return;
            }

            if (child is null)
                child = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(Photo2Slider), true);
            child.CopyProperties(null);
            child.Caption = tvTitle.Text;
            child.Widget = ApplicationItem.Widget;
            child.DataObject = item.Id.ToString();
            child.Arguments["ExternalId"] = item.ExternalDataSourceID;

            StartActivity(child);
        }

        /// <summary>
        /// Returns when the view is gone, disposed or unavailable, or when data is unset. The
        /// adapter work runs through UIManager.Execute and checks _destroyed again there. The first
        /// call builds the adapter with Bind and FirstBind and attaches it to the grid; later calls
        /// only replace its elements.
        /// </summary>
        internal void BindData()
        {
            if (_destroyed || disposed || data == null || !IsViewAvailable)
            {
                return;
            }

            if (data.Count == 0)
            {
                // The grid was given this view as its EmptyView in Initialize, so the text shows
                // when there are no cells.
                emptyView.SetNormalText(L.S["There are no photos."]);
            }

            UIManager.Execute(() =>
            {
                if (_destroyed)
                {
                    return;
                }

                if (_adapter == null)
                {
                    _adapter = new ObjectAdapter<CMSListContent>(Context, Resource.Layout.list_item_grid, data, Bind, FirstBind);
                    gridView.NotDestroyed(g => g.Adapter = _adapter);
                }
                else
                {
                    if (!_destroyed && !_adapter.IsDisposed())
                    {
                        _adapter.Elements = data;
                    }
                }
            });
        }

        /// <summary>
        /// Makes each new cell square, with a side of screen width divided by the column count,
        /// minus 5 px. For example, a 1080 px wide screen with 3 columns gives 360 - 5 = 355 px,
        /// and with 4 columns 270 - 5 = 265 px.
        /// </summary>
        private void FirstBind(ref View view)
        {
            if (_destroyed || disposed)
            {
                return;
            }

            Arg.NotNull("view", view);

            BaseView baseView = BaseView.GetInstance(view);

            ViewHolder holder = new ViewHolder();
            holder.ImageView = baseView.FindView<DWImageView>(Resource.Id.imgViewPhoto);
            holder.ImageView.ShowDefaultImage = true;

            int width = (Application.MainContext.Resources.DisplayMetrics.WidthPixels / _columns) - 5;
            holder.ImageView.LayoutParameters = new LinearLayout.LayoutParams((int)Util.ConvertValueToDimension(width, global::Android.Util.ComplexUnitType.Px), (int)Util.ConvertValueToDimension(width, global::Android.Util.ComplexUnitType.Px));

            view.Tag = holder;
        }

        /// <summary>
        /// Records the bound photo's Id for clicks, then loads the thumbnail when Url is set, or
        /// ImageId otherwise. With neither set, the image view keeps what it had.
        /// </summary>
        private void Bind(int position, View view, CMSListContent item)
        {
            if (_destroyed || disposed)
            {
                return;
            }

            ViewHolder holder = (ViewHolder)view.Tag;
            holder.ItemId = item.Id;

            if (!string.IsNullOrEmpty(item.Url))
            {
                string thumbnail = item.GetThumbnailUrl();
                try
                {
                    // Flickr thumbnails get "_q" before the extension, so ".../abc.jpg" becomes
                    // ".../abc_q.jpg". If this throws, the error is logged and the unchanged URL
                    // is used.
                    if (thumbnail.Contains("flickr.com"))
                    {
                        thumbnail = thumbnail.Remove(thumbnail.LastIndexOf(".")) + "_q" + Path.GetExtension(thumbnail);
                    }
                }
                catch (System.Exception ex)
                {
                    this.Debug(ex);
                }
                holder.ImageView.ImageUrl = thumbnail;
            }
            else if (!string.IsNullOrEmpty(item.ImageId))
            {
                holder.ImageView.ImageUrl = item.ImageId;
            }

            // Binding the last cell asks for more data, except when it is also the first cell. For
            // example, with 30 items, binding position 29 triggers the request.
            if (position != 0 && _adapter != null && _adapter.Count - 1 == position)
            {
                ContinueLazyLoading();
            }
        }

        private void ContinueLazyLoading()
        {
            // Returns when disposed, destroyed or already loading, or when bjl is null or does not
            // implement ICanLoadMoreData. Inside the queued work, LoadMoreData is called only when
            // HasMoreData is true.
            if (disposed || _destroyed || _loading || bjl == null || !(bjl is ICanLoadMoreData))
            {
                return;
            }

            _loading = true;
            // Loading more runs on a pool thread. _loading is reset whether or not the load
            // throws.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    if (disposed || _destroyed)
                    {
                        return;
                    }

                    _loading = true;

                    if (bjl != null)
                    {
                        ICanLoadMoreData moreDataSource = bjl as ICanLoadMoreData;
                        if (moreDataSource != null && moreDataSource.HasMoreData)
                        {
                            moreDataSource.LoadMoreData();
                        }
                    }

                    _loading = false;
                }
                catch (System.Exception ex)
                {
                    _loading = false;
                    Log.Error(ex);
                }
            });
        }

        /// <summary>
        /// Posts the change through UIManager.Execute and drops it once the view is destroyed or
        /// disposed.
        /// </summary>
        protected void SetEmptyViewText(string value)
        {
            UIManager.Execute(() =>
            {
                if (!_destroyed && !disposed)
                {
                    emptyView.NotDestroyed(e => e.SetNormalText(value, true));
                }
            });
        }

        private void WireEvents()
        {
            // Unwiring first means repeated OnShow calls do not stack duplicate click and data
            // handlers.
            UnwireEvents();

            gridView.ItemClick += OnPhotoClick;
            WireDataEvents();
        }

        private void UnwireEvents()
        {
            gridView.NotDisposed(g => g.ItemClick -= OnPhotoClick);
            UnwireDataEvents();
        }

        /// <summary>
        /// Clears bjl, the grid and every view, data and adapter field before the base teardown.
        /// With data null, any later BindData returns at once.
        /// </summary>
        public override void OnDestroyView()
        {
            UnwireEvents();

            if (bjl != null)
            {
                bjl = null;
            }

            gridView.Destroy();
            gridView = null;
            linAlbumInfo = null;
            emptyView = null;
            tvTitle = null;
            tvSubtitle = null;
            tvDate = null;
            album = null;
            sepOne = null;
            sepTwo = null;
            child = null;
            data = null;
            _adapter = null;

            base.OnDestroyView();
        }

        /// <summary>
        /// When a data task finishes, pull-to-refresh availability is refreshed from bjl, its
        /// loading state ends, the indicator hides and the grid rebinds.
        /// </summary>
        protected virtual void InternalHandleDataTaskCompleted(object sender, EventArgs e)
        {
            if (_destroyed || disposed)
            {
                return;
            }

            PullToRefreshEnabled = bjl != null && bjl.CanRefresh;
            _pullToRefreshHandler.Loading = false;

            HideActivityIndicator();
            BindData();
        }

        protected virtual void InternalHandleDataSourceDidStartUpdating(object sender, EventArgs e)
        {
            if (_destroyed || disposed)
            {
                return;
            }

            // The indicator shows only while the grid has no photos, so an update over existing
            // photos shows none.
            if (data == null || data.Count == 0)
            {
                ShowActivityIndicator();
            }
        }

        protected virtual void InternalHandleDataSourceDidStartParsing(object sender, EventArgs e)
        {
            if (_destroyed || disposed)
            {
                return;
            }

            if (data == null || data.Count == 0)
            {
                ShowActivityIndicator();
            }

            // Detaches after the first parse start, so later parses show no indicator until
            // WireDataEvents runs again.
            OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
        }

        protected virtual void UnwireDataEvents()
        {
            OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
            OnDataSourceDidStartUpdating -= InternalHandleDataSourceDidStartUpdating;
            OnDataTaskCompleted -= InternalHandleDataTaskCompleted;
            OnDataSourceUpdateFailed -= InternalHandleDataSourceUpdateFailed;
        }

        protected virtual void WireDataEvents()
        {
            // Unwiring before wiring leaves exactly one subscription per event, however often this
            // is called.
            UnwireDataEvents();

            OnDataSourceDidStartParsing += InternalHandleDataSourceDidStartParsing;
            OnDataSourceDidStartUpdating += InternalHandleDataSourceDidStartUpdating;
            OnDataTaskCompleted += InternalHandleDataTaskCompleted;
            OnDataSourceUpdateFailed += InternalHandleDataSourceUpdateFailed;
        }

        /// <summary>
        /// Returns early when the base initialisation left the widget disposed. Otherwise it wires
        /// the data events, looks up the views, and attaches the empty view to the grid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            if (this.IsDisposed())
            {
                return;
            }

            WireDataEvents();

            gridView = FindView<GridView>(Resource.Id.photoGrid);
            emptyView = FindView<TextView>(global::Android.Resource.Id.Empty);
            linAlbumInfo = FindView<LinearLayout>(Resource.Id.linAlbumInfo);
            tvTitle = FindView<TextView>(Resource.Id.tvTitle);
            tvSubtitle = FindView<TextView>(Resource.Id.tvSubtitle);
            tvDate = FindView<TextView>(Resource.Id.tvDate);
            sepOne = FindView<View>(Resource.Id.sepOne);
            sepTwo = FindView<View>(Resource.Id.sepTwo);

            gridView.NotDestroyed(g => g.EmptyView = emptyView);
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // This placeholder stays until BindData replaces it for an empty list or the grid
            // fills with cells.
            emptyView.Text = L.S["Retrieving data..."];

            if (ApplicationItem != null)
            {
                album = ApplicationItem.GetArgument<CMSListContent>("Album");
                _columns = ApplicationItem["weergave"] == "1" ? 4 : 3;
                gridView.SetNumColumns(_columns);
            }
        }

        protected override void OnWidgetStart()
        {
            // Data-source assignment starts without being awaited, so the album header is filled
            // straight away.
            AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);

            SetupAlbumInfo();
            base.OnWidgetStart();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Needs gridView from Initialize, and a pull gesture calls RefreshData. If data
            // arrived before the view existed, it is bound now.
            _pullToRefreshHandler = new PullToRefreshHandler(ContentView, gridView, RefreshData, ApplicationItem.Style);
            _pullToRefreshHandler.Enabled = PullToRefreshEnabled;

            if (data != null)
            {
                BindData();
            }
        }

        public override void OnShow()
        {
            base.OnShow();

            WireEvents();

            // Assigning the stored flag again pushes it onto the pull-to-refresh handler.
            PullToRefreshEnabled = _pullToRefreshEnabled;
            AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
        }

        public override void OnHide()
        {
            UnwireEvents();

            base.OnHide();
        }

        public override void ApplyTheme()
        {

            base.ApplyTheme();
            tvTitle.SetTextColor(ApplicationItem.Style.TitleColor);
            tvDate.SetTextColor(ApplicationItem.Style.SubscriptColor);
            tvSubtitle.SetTextColor(ApplicationItem.Style.BodyColor);
            // Both separators use the colour looked up with SeperatorColor and CellSeperatorColor.
            sepOne.SetBackgroundColor(ApplicationItem.Style.Colors["SeperatorColor", "CellSeperatorColor"]);
            sepTwo.SetBackgroundColor(ApplicationItem.Style.Colors["SeperatorColor", "CellSeperatorColor"]);
            if (emptyView != null)
            {
                emptyView.SetFont(ApplicationItem.Style);
                emptyView.SetTextColor(ApplicationItem.Style.BodyColor);
                emptyView.SetBackgroundColor(ApplicationItem.Style.Colors["CellBackgroundColor"]);
            }
        }
    }
}
