/*
 * Shows the media entries of one album in a grid, with an optional header panel for the album's
 * name, date and description, and opens a detail item when an entry is tapped. Data arrives
 * through SetDataSource into mediaItems. The handlers subscribed to AR, PR, CR and ZR drive the
 * activity indicator, and on completion RefreshItems passes BindAdapter to YW.LJ, which creates
 * the VAJ adapter or swaps its list. Binding the last grid position queues a background call that
 * asks a DBT data source for its next page, guarded by isLoadingMore. OnDestroyView detaches the
 * handlers and drops the view references, so most callbacks check isDestroyed and LU before
 * touching views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using IZT = A.NRH<Pelvedor.AM.NamesWording>;

namespace A
{
    internal sealed class MediaFotoController : MY<CMSListContent>
    {
        private CMSListContent album;

        private GridView gridView;

        private LinearLayout detailPanel;

        private TextView emptyView;

        private TextView titleView;

        private TextView descriptionView;

        private TextView subtitleView;

        private View firstDivider;

        private View lastDivider;

        private XGT detailItem;

        private List<CMSListContent> mediaItems;

        private bool isDestroyed;
        
        private VAJ<CMSListContent> adapter;

        private int columnCount;

        private KDJ loadMoreHelper;

        /// <summary>
        /// Splits an album name of the form "[digit, ]Name ddMMyy": an optional single digit plus
        /// comma and whitespace, then the Name group, then one whitespace and a six-digit Date
        /// group (day 01-31, month 01-12, two-digit year) at the very end. For example "3, Summer
        /// camp 150822" gives Name "Summer camp" and Date "150822"; a name without a trailing date
        /// does not match.
        /// </summary>
        private static readonly Regex AlbumNamePattern = new Regex("(^[0-9],\\s)?(?<Name>.*)\\s(?<Date>(0[1-9]|[12][0-9]|3[01])(0[1-9]|1[012])\\d\\d)$", RegexOptions.Compiled);

        public MediaFotoController() : base(2130903145, 2131427447) { }

        /// <summary>
        /// Constructor taking a Java handle and an ownership flag, the form the Android runtime
        /// uses when it builds the managed peer of an existing Java object.
        /// </summary>
        public MediaFotoController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
            base(javaReference, transfer)
        { }

        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        private bool refreshEnabled;

        /// <summary>
        /// The setter stores the flag and also forwards it to loadMoreHelper.H when the helper
        /// exists; before OnViewCreated only the field is set and the helper picks it up when it is
        /// created.
        /// </summary>
        internal bool RefreshEnabled
        {
            get { return refreshEnabled; }
            set
            {
                refreshEnabled = value;
                if (loadMoreHelper != null)
                {
                    loadMoreHelper.H = value;
                }
            }
        }

        /// <summary>
        /// Set by LoadMoreItems before a page request is queued and cleared by LoadMoreInBackground
        /// after it, so a second request is not queued while one is still pending.
        /// </summary>
        private bool isLoadingMore;
        
        protected override void Initialize()
        {
            base.Initialize();
            // When AndroidExtensions.H(this) is true, no load events are subscribed and no views
            // are looked up, so every view field stays null.
            if (AndroidExtensions.H(this))
            {
                return;
            }
            // Subscribed here as well as in OnShow; SubscribeLoadEvents removes its handlers
            // first, so calling it twice leaves each handler attached once.
            SubscribeLoadEvents();
            gridView = VKT<GridView>(2131427696);
            emptyView = VKT<TextView>(Android.Resource.Id.Empty);
            detailPanel = VKT<LinearLayout>(2131427551);
            titleView = VKT<TextView>(2131427518);
            descriptionView = VKT<TextView>(2131427519);
            subtitleView = VKT<TextView>(2131427693);
            firstDivider = VKT<View>(2131427694);
            lastDivider = VKT<View>(2131427695);
            // Runs GridViewLoaded through AndroidExtensions.NotDestroyed, which hooks emptyView up
            // as the grid's empty view.
            var gridviewLoaded = AndroidExtensions.NotDestroyed(gridView, GridViewLoaded);
        }

        /// <summary>
        /// Setting AdapterView.EmptyView makes Android show emptyView instead of the grid while the
        /// adapter has no items.
        /// </summary>
        private View GridViewLoaded(GridView view)
        {
            GridView gv = view;
            TextView tv = emptyView;
            var obj = tv;
            gv.EmptyView = tv;
            return obj;
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            emptyView.Text = IZT.U["Detail_noMedia"];

            if (ApplicationItem != null)
            {
                // Reads the album from the item's "album" property, with null as the fallback;
                // UpdateDetailPanel hides the header when it is null.
                album = THT.G<CMSListContent>(ApplicationItem, "album", (CMSListContent)null);
                // Items whose "type" is "SingleFotoView" get 4 columns, all others 3;
                // CreateItemView divides the screen width by this value, so it must be set before
                // any cell is created.
                columnCount = ApplicationItem["type"] == "SingleFotoView" ? 4 : 3;
                gridView.SetNumColumns(columnCount);
            }
        }

        protected override void OnWidgetStart()
        {
            // The load is started and not awaited, so UpdateDetailPanel and the base call run
            // while data is still being fetched.
            ConfiguredTaskAwaitable loadTask = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
            UpdateDetailPanel();
            base.OnWidgetStart();
        }
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The helper is built here rather than in Initialize because it needs the grid view,
            // and it calls PDT when triggered.
            loadMoreHelper = new KDJ(((PN)this).VKT, gridView, new Action(PDT), ApplicationItem.DP);
            loadMoreHelper.H = this.RefreshEnabled;
            // Data can already be present from an earlier view of the same controller; rebinding
            // it fills the new grid right away.
            if (mediaItems != null)
            {
                RefreshItems();
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            AttachHandlers();

            // Assigning the field to itself runs the setter, which pushes the stored value into
            // loadMoreHelper after it is shown again.
            RefreshEnabled = refreshEnabled;

            ConfiguredTaskAwaitable loadTask = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
        }

        public override void OnHide()
        {
            DetachHandlers();
            base.OnHide();
        }

        private void OnLoadFailed(object sender, UnhandledExceptionEventArgs e)
        {
            // With no data source refreshing is turned off; otherwise it follows ke.CanRefresh.
            RefreshEnabled = ke != null ? ke.CanRefresh : false;
            loadMoreHelper.aq_ = false;
            HideActivityIndicator();
            if (e != null)
            {
                try
                {
                    WebException webException = e.ExceptionObject as WebException;
                    if (webException != null)
                    {
                        if (webException.Response != null)
                        {
                            // The error body is read in full to look for the "noresult" marker;
                            // any failure while reading is caught below and only logged.
                            string response = new StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
                            if (!string.IsNullOrEmpty(response))
                            {
                                // The match ignores case, so "NoResult" or "NORESULT" in the body
                                // also trigger the connection message.
                                if (response.ToLower().Contains("noresult".ToLower()))
                                {
                                    Action showError = null;
                                    if (showError == null)
                                    {
                                        showError = new Action(ShowConnectionError);
                                    }
                                    YW.LJ(showError);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AndroidExtensions.Debug(ex, null, true, false);
                }
            }
        }

        protected override void SetDataSource(ICollection<CMSListContent> items)
        {
            base.SetDataSource(items);
            // Takes a copy of the items as a list; OnGridItemClick and BindAdapter work on this
            // copy.
            mediaItems = items.ToList();
        }

        private void UpdateDetailPanel()
        {
            if (album == null)
            {
                detailPanel.Visibility = ViewStates.Gone;
                return;
            }
            // When the name matches, the title shows only the Name part and the subtitle the
            // six-digit Date part; when it does not, the whole name is the title and the subtitle
            // is empty.
            Match match = AlbumNamePattern.Match(album.Name);
            if (match != null && match.Success && match.Groups.Count > 1)
            {
                AndroidExtensions.abh(titleView, match.Groups["Name"].Value ?? album.Name, true);
                AndroidExtensions.abh(subtitleView, match.Groups["Date"].Value ?? string.Empty, true);
            }
            else
            {
                AndroidExtensions.abh(titleView, album.Name, true);
                AndroidExtensions.abh(subtitleView, string.Empty, false);
            }
            AndroidExtensions.abh(descriptionView, album.Description, true);
            // Called with each text view's current text after the assignments above.
            AndroidExtensions.H(descriptionView, descriptionView.Text);
            AndroidExtensions.H(subtitleView, subtitleView.Text);
        }
        
        private void OnGridItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Cells carry a MediaViewHolder in their Tag (set in CreateItemView), and its Id is
            // matched by string form against mediaItems; no match leaves ShowMedia a null and it
            // returns.
            string id = ((MediaViewHolder)e.View.Tag).Id.ToString();
            ShowMedia(mediaItems.FirstOrDefault((CMSListContent media) => media.Id.ToString() == id));
        }

        private void ShowMedia(CMSListContent media)
        {
            if (media == null)
            {
                return;
            }
            // The child item is created on the first tap and reused afterwards, with its caption,
            // widget, data object and argument overwritten on each tap.
            if (detailItem == null)
            {
                detailItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(FFJ), true, null, new KeyValuePair<string, string>[0]);
            }
            var item = detailItem.CopyProperties(null);
            detailItem.Caption = titleView.Text;
            detailItem.Widget = ApplicationItem.Widget;
            // The detail item gets the media Id as a string plus its external data source id under
            // "externalDataSourceId"; YKT receives it afterwards.
            detailItem.DataObject = media.Id.ToString();
            detailItem.Arguments["externalDataSourceId"] = media.ExternalDataSourceID;
            ((PN)this).YKT(detailItem);
        }

        internal void RefreshItems()
        {
            // Nothing is bound until data has arrived and the view exists.
            if (isDestroyed || LU || mediaItems == null || !IsViewAvailable)
            {
                return;
            }
            // With zero items the empty view gets the no-media text; the adapter is still bound so
            // the grid falls back to that empty view.
            if (mediaItems.Count == 0)
            {
                AndroidExtensions.abh(emptyView, IZT.U["Detail_noMedia"], false);
            }
            // BindAdapter is handed to YW.LJ rather than called here.
            YW.LJ(new Action(BindAdapter));
        }

        private void CreateItemView(ref View itemView)
        {
            if (isDestroyed || LU)
            {
                return;
            }
            LST.G("super", itemView);
            VO viewHelper = VO.GetInstance(itemView);
            MediaViewHolder holder = new MediaViewHolder();
            holder.Image = viewHelper.FindView<DWImageView>(2131427585);
            holder.Image.ShowDefaultImage = true;
            // Cells are square and sized from the screen width: at 1080 pixels wide and 3 columns
            // each side is 1080 / 3 - 5 = 355, passed through QAJ.D with the pixel unit.
            int size = AD.W.Resources.DisplayMetrics.WidthPixels / columnCount - 5;
            holder.Image.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams((int)QAJ.D(size, ComplexUnitType.Px), (int)QAJ.D(size, ComplexUnitType.Px));
            // The holder is stored on the cell view so BindItemView and OnGridItemClick can reach
            // it later.
            itemView.Tag = holder;
        }

        private void BindItemView(int position, View itemView, CMSListContent media)
        {
            if (isDestroyed || LU)
            {
                return;
            }
            MediaViewHolder holder = (MediaViewHolder)itemView.Tag;
            holder.Id = media.Id;
            if (!string.IsNullOrEmpty(media.Url))
            {
                // A URL containing "small" is cut at the last "small" and given "thumbnail" plus
                // the original extension, e.g. "img/photo_small.jpg" becomes
                // "img/photo_thumbnail.jpg"; if that rewrite throws, the error is logged and the
                // unchanged URL is used.
                string imageUrl = QHT.H(media);
                try
                {
                    if (imageUrl.Contains("small"))
                    {
                        imageUrl = imageUrl.Remove(imageUrl.LastIndexOf("small")) + "thumbnail" + Path.GetExtension(imageUrl);
                    }
                }
                catch (Exception ex)
                {
                    AndroidExtensions.Debug(ex, null, true, false);
                }
                holder.Image.ImageUrl = imageUrl;
            }
            else
            {
                // Without a URL the image id, when not empty, is used as the image source instead.
                if (!string.IsNullOrEmpty(media.ImageId))
                {
                    holder.Image.ImageUrl = media.ImageId;
                }
            }
            // Binding the last position asks for the next page, e.g. with 30 items position 29
            // triggers it; position 0 is excluded, so a one-item list never triggers it.
            if (position != 0)
            {
                if (adapter != null)
                {
                    if (adapter.Count - 1 == position)
                    {
                        LoadMoreItems();
                    }
                }
            }
        }

        private void LoadMoreItems()
        {
            // Only a data source of type DBT can page, and a request already in flight blocks
            // another.
            if (LU || isDestroyed || isLoadingMore || ke == null || !(ke is DBT))
            {
                return;
            }
            isLoadingMore = true;
            // The page request runs on a thread-pool thread, so binding on the current thread is
            // not held up by it.
            bool queued = ThreadPool.QueueUserWorkItem(new WaitCallback(LoadMoreInBackground));
        }

        /// <summary>
        /// Cell holder kept in the view's Tag; it extends Java.Lang.Object because Android view
        /// tags must be Java objects.
        /// </summary>
        private sealed class MediaViewHolder : Java.Lang.Object
        {
            public DWImageView Image;

            public Guid Id;

            public MediaViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
           base(javaReference, transfer) { }

            public MediaViewHolder() { }
        }

        /// <summary>
        /// The message may be shown after the fragment is gone, so the posted delegate checks
        /// isDestroyed and LU again when it runs.
        /// </summary>
        protected void ShowEmptyMessage(string message)
        {
            YW.LJ(new Action(delegate ()
            {
                if (isDestroyed)
                {
                    return;
                }
                if (LU)
                {
                    return;
                }
                var shown = AndroidExtensions.NotDestroyed(emptyView, (t => AndroidExtensions.abh(t, message, true)));
            }));
        }

        private void AttachHandlers()
        {
            // Removing first means repeated OnShow calls leave a single ItemClick handler;
            // removing a handler that is not attached does nothing.
            DetachHandlers();
            gridView.ItemClick += OnGridItemClick;
            SubscribeLoadEvents();
        }

        private void DetachHandlers()
        {
            // The grid can already be disposed during teardown, so the handler is removed through
            // AndroidExtensions.NotDisposed.
            AndroidExtensions.NotDisposed(gridView, (gv => gv.ItemClick -= OnGridItemClick));
            UnsubscribeLoadEvents();
        }

        public override void OnDestroyView()
        {
            DetachHandlers();
            if (ke != null)
            {
                ke = null;
            }
            // After the grid is passed to AndroidExtensions.Y, every view, the album, the data and
            // the adapter are dropped so that a new view starts from a fresh adapter in
            // BindAdapter.
            AndroidExtensions.Y(gridView);
            gridView = null;
            detailPanel = null;
            emptyView = null;
            titleView = null;
            descriptionView = null;
            subtitleView = null;
            album = null;
            firstDivider = null;
            lastDivider = null;
            detailItem = null;
            mediaItems = null;
            adapter = null;
            base.OnDestroyView();
        }

        protected void OnLoadCompleted(object sender, EventArgs e)
        {
            if (isDestroyed || LU)
            {
                return;
            }
            // Loading finished: refresh follows ke.CanRefresh, loadMoreHelper.aq_ is cleared, the
            // indicator is hidden and the new data is bound.
            RefreshEnabled = ke != null && ke.CanRefresh;
            loadMoreHelper.aq_ = false;
            HideActivityIndicator();
            RefreshItems();
        }

        protected void OnLoading(object sender, EventArgs e)
        {
            if (isDestroyed || LU)
            {
                return;
            }

            // The indicator appears only while the grid has nothing to show, so reloads over
            // existing items keep the grid visible.
            if (mediaItems == null || mediaItems.Count == 0)
            {
                ShowActivityIndicator(null);
            }
        }

        protected void OnFirstLoadStarted(object sender, EventArgs e)
        {
            if (isDestroyed || LU)
            {
                return;
            }
            if (mediaItems == null || mediaItems.Count == 0)
            {
                ShowActivityIndicator(null);
            }
            // The handler removes itself from AR after its first call, so it acts once per
            // subscription.
            AR -= new EventHandler<EventArgs>(OnFirstLoadStarted);
        }

        protected void UnsubscribeLoadEvents()
        {
            AR -= new EventHandler<EventArgs>(OnFirstLoadStarted);
            PR -= new EventHandler<EventArgs>(OnLoading);
            CR -= new EventHandler<EventArgs>(OnLoadCompleted);
            ZR -= new EventHandler<UnhandledExceptionEventArgs>(OnLoadFailed);
        }

        protected void SubscribeLoadEvents()
        {
            // Unsubscribing first keeps each handler attached once no matter how often this is
            // called.
            UnsubscribeLoadEvents();
            AR += new EventHandler<EventArgs>(OnFirstLoadStarted);
            PR += new EventHandler<EventArgs>(OnLoading);
            CR += new EventHandler<EventArgs>(OnLoadCompleted);
            ZR += new EventHandler<UnhandledExceptionEventArgs>(OnLoadFailed);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            titleView.SetTextColor(ApplicationItem.DP.TitleColor);
            subtitleView.SetTextColor(ApplicationItem.DP.SubscriptColor);
            descriptionView.SetTextColor(ApplicationItem.DP.BodyColor);
            // Both dividers use the theme value looked up with the "primaryKleur" and
            // "primaryColor" keys.
            firstDivider.SetBackgroundColor(ApplicationItem.DP.H["primaryKleur", "primaryColor"]);
            lastDivider.SetBackgroundColor(ApplicationItem.DP.H["primaryKleur", "primaryColor"]);

            // emptyView can be null after OnDestroyView, so it is checked, while the other views
            // are used directly.
            if (emptyView != null)
            {
                AndroidExtensions.H(emptyView, ApplicationItem.DP, "");
                emptyView.SetTextColor(ApplicationItem.DP.BodyColor);
                emptyView.SetBackgroundColor(ApplicationItem.DP.H["widgetBackgroundColor"]);
            }
        }

        private void ShowConnectionError()
        {
            ShowEmptyMessage(IZT.U["Group_Error_bad_connection"]);
        }

        private void BindAdapter()
        {
            if (isDestroyed)
            {
                return;
            }
            // The first bind creates the adapter over mediaItems with CreateItemView and
            // BindItemView as the cell callbacks; later binds only hand it the current mediaItems
            // through R, skipped when AndroidExtensions.H(adapter) is true.
            if (adapter == null)
            {
                adapter = new VAJ<CMSListContent>(((PN)this).Context, 2130903143, mediaItems, new VAJ<CMSListContent>.EAJ(CreateItemView), new VAJ<CMSListContent>.YAJ(BindItemView));
                IListAdapter boundAdapter = AndroidExtensions.NotDestroyed(gridView, c => c.Adapter = adapter);
            }
            else
            {
                if (!isDestroyed)
                {
                    if (!AndroidExtensions.H(adapter))
                    {
                        adapter.R = mediaItems;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: when ke is a DBT whose NKT is true, it calls KKT and then
        /// clears isLoadingMore; an exception skips the reset and is passed to PET.V.
        /// </summary>
        private void LoadMoreInBackground(object state)
        {
            try
            {
                if (LU || isDestroyed)
                {
                    return;
                }
                isLoadingMore = true;
                if (this.ke != null)
                {
                    DBT pagedSource = this.ke as DBT;
                    if (pagedSource != null)
                    {
                        if (pagedSource.NKT)
                        {
                            pagedSource.KKT();
                        }
                    }
                }
                isLoadingMore = false;
            }
            catch (Exception ex)
            {
                PET.V(ex);
            }
        }
    }
}
