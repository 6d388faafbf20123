/*
 * A generic Android list screen that binds the Data collection to an AbsListView. It uses one
 * reusable ObjectAdapter, or a SeparatedListAdapter with one ObjectAdapter per group when grouping
 * yields more than one group. Each cell gets a view holder (TViewHolder, or a type chosen by the
 * "TempTemplate" setting), built by reflection and kept in the cell's Tag; drawing and clicks read
 * the holder back and pass it to the overridable DrawCell, ItemClick and ItemLongClick. Lifecycle
 * overrides save and restore the scroll position and layout settings, toggle pull-to-refresh and
 * the optional top image slider, and tear down events, holders and the list view. Initialize must
 * find the list view before OnViewCreated resolves the holder type and binds data.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Web;
    using Newtonsoft.Json;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using global::Android.Graphics.Drawables;
    using global::Android.Graphics;
    using Pelvedor.Core.Interfaces;

    /// <summary>
    /// TViewHolder must be a Java object implementing IViewHolder&lt;TObject&gt;, because an
    /// instance is stored in each cell's Tag and read back by casting on draw and click.
    /// </summary>
    internal class BaseList<TObject, TRoot, TViewHolder> : BaseList<TObject>, Core.Interfaces.ICustomTopImage where TRoot : View where TViewHolder : Java.Lang.Object, IViewHolder<TObject>
    {
        #region Fields

        protected AbsListView listview;
        /// <summary>
        /// The first visible position and the pixel offset of that row's top edge.
        /// SaveScrollPosition captures them on pause, LoadScrollPosition writes them back on
        /// resume, and both also go into the saved instance state.
        /// </summary>
        private int listViewStoredIndex;
        private int listViewStoredTop;
        /// <summary>
        /// Each holder passed through InternalCreateCell is added here, so that OnDestroyView can
        /// clean up, destroy and dispose it; teardown sets the list to null.
        /// </summary>
        private List<TViewHolder> viewholders = new List<TViewHolder>();
        /// <summary>
        /// Kept across BindData calls for ungrouped data; later bindings only replace its Elements
        /// instead of creating a new adapter.
        /// </summary>
        protected ObjectAdapter<TObject> objectAdapter;
        protected SeparatedListAdapter seperatedObjectAdapter;
        /// <summary>
        /// Set by SetupViewHolder only when the template type implements
        /// IViewHolder&lt;TObject&gt;; while null, InternalCreateCell builds TViewHolder instead.
        /// </summary>
        protected Type viewHolderType;
        protected Guid itemTemplate;
        protected TextView EmptyView;
        private View loadingCell;
        protected bool showTopContent;
        protected Controls.ImageSlider _topContentImageSlider;
        private Helpers.ListView.PullToRefreshHandler _pullToRefreshHandler;
        private bool _pullToRefreshEnabled;
        /// <summary>
        /// Set while a lazy-load request is queued or running, so that drawing the last row again
        /// does not queue a second request.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Holder constructor resolved on the first cell creation and reused afterwards;
        /// BuildTopContent_OnItemClick does nothing until it is set.
        /// </summary>
        private ConstructorInfo _ctor;

        /// <summary>
        /// Cell colors are resolved from the style on first use; default(Color) stands for "not yet
        /// resolved", so a style color equal to the default is looked up again on every draw.
        /// </summary>
        private Color _defaultBackgroundColor;
        private Color _alternateBackgroundColor;
        private Color _pressedBackgroundColor;
        #endregion

        #region Events

        internal event EventHandler<AdapterEventArgs> OnAdapterChanged;

        #endregion

        #region Properties

        /// <summary>
        /// The setter also pushes the value into the handler when one exists; SetListView copies
        /// the stored value into a handler created later, and OnShow reassigns it for the same
        /// reason.
        /// </summary>
        internal bool PullToRefreshEnabled
        {
            get => _pullToRefreshEnabled;
            set
            {
                _pullToRefreshEnabled = value;
                if (_pullToRefreshHandler != null)
                    _pullToRefreshHandler.Enabled = value;
            }
        }

        internal int CellLayout { get; set; }

        internal int HeaderLayout { get; private set; }

        internal int HeaderLayoutTextViewId { get; private set; }

        /// <summary>
        /// Returns null when the found AbsListView is a grid, so list-only work (header views,
        /// dividers, scroll restore) is skipped for grids.
        /// </summary>
        internal global::Android.Widget.ListView ListView
        {
            get { return listview as global::Android.Widget.ListView; }
        }

        internal GridView GridView
        {
            get { return listview as GridView; }
        }

        /// <summary>
        /// Applied to the groups from ApplyGroupBy before BindData counts them to choose the
        /// adapter kind.
        /// </summary>
        internal Func<IGrouping<string, TObject>, object> OrderGroupsBy { get; set; }

        internal bool LongClickEnabled { get; set; }
        internal bool AllowAlternatingColors { get; set; }

        /// <summary>
        /// A transparent frame added once as the ListView header; it holds either the captured
        /// header view or, when top content is shown, the image slider.
        /// </summary>
        public FrameLayout ListHeader { get; private set; }

        #endregion

        #region Controller Lifecycle

        public BaseList()
        {
            this.AllowAlternatingColors = true;
        }



        public BaseList(int layout, int root) : base(layout, root)
        {
            this.AllowAlternatingColors = true;
        }



        /// <summary>
        /// Chains to the (layout, rootId) constructor and records the cell and section-header
        /// layouts that BindData uses when it builds adapters.
        /// </summary>
        protected BaseList(int layout = Resource.Layout.layout_base_list, int rootId = Resource.Id.listview,
            int cellLayout = Resource.Layout.list_cell, int headerLayout = Resource.Layout.separatedHeaderCell,
            int textViewResourceId = Resource.Id.titleTextView)
            : this(layout, rootId)
        {
            this.CellLayout = cellLayout;
            this.HeaderLayout = headerLayout;
            this.HeaderLayoutTextViewId = textViewResourceId;

            this.SupportsTheme = true;
            this.LongClickEnabled = false;
            this.AllowAlternatingColors = true;
        }



        /// <summary>
        /// orderBy is registered before thenBy, so the sort expressions are added in that order; a
        /// null delegate is simply not added.
        /// </summary>
        protected BaseList(System.Func<TObject, string> getTitle, System.Func<TObject, string> getSubTitle = null,
            System.Func<TObject, string> getImage = null, System.Func<TObject, string> groupBy = null,
            System.Func<TObject, bool> filter = null, System.Func<TObject, object> orderBy = null,
            System.Func<TObject, object> thenBy = null, int layout = Resource.Layout.layout_base_list,
            int rootId = Resource.Id.listview, int cellLayout = Resource.Layout.list_cell,
            int headerLayout = Resource.Layout.separatedHeaderCell, int textViewResourceId = Resource.Id.titleTextView)
            : this(layout, rootId, cellLayout, headerLayout, textViewResourceId)
        {
            this.GetTitle = getTitle;

            this.GetSubtitle = getSubTitle;
            this.GetImage = getImage;
            this.GroupByExpression = groupBy;
            this.FilterExpression = filter;
            this.SupportsTheme = true;
            this.LongClickEnabled = false;
            this.AllowAlternatingColors = true;

            if (orderBy != null)
                this.AddSortExpression(orderBy);
            if (thenBy != null)
                this.AddSortExpression(thenBy);
        }

        /// <summary>
        /// A constructor needed for Android Activities.
        /// Without it the app will crash with a message that this type of constructor is missing.
        /// NOTE: This method is required for Android to function properly and must be present in EVERY Activity.
        /// If you do not understand what this means, do NOT remove this method.
        /// </summary>
        public BaseList(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #endregion

        #region FrameworkController Lifecycle

        /// <summary>
        /// Each value is read with its current value as the fallback, so a fresh start (null
        /// bundle) keeps what the constructors set. The keys must match those written in
        /// OnSaveInstanceState.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState != null)
            {
                this.CellLayout = savedInstanceState.GetInt("BaseList.CellLayout", CellLayout);
                this.HeaderLayout = savedInstanceState.GetInt("BaseList.HeaderLayout", HeaderLayout);
                this.HeaderLayoutTextViewId = savedInstanceState.GetInt("BaseList.HeaderLayoutTextViewId", HeaderLayoutTextViewId);

                this.SupportsTheme = savedInstanceState.GetBoolean("BaseList.SupportsTheme", SupportsTheme);
                this.LongClickEnabled = savedInstanceState.GetBoolean("BaseList.LongClickEnabled", LongClickEnabled);
                this.listViewStoredIndex = savedInstanceState.GetInt("BaseList.listViewStoredIndex", listViewStoredIndex);
                this.listViewStoredTop = savedInstanceState.GetInt("BaseList.listViewStoredTop", listViewStoredTop);

            }
        }

        /// <summary>
        /// The scroll values written here are the ones SaveScrollPosition last captured, which
        /// OnPause does before this runs.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutInt("BaseList.CellLayout", this.CellLayout);
            outState.PutInt("BaseList.HeaderLayout", this.HeaderLayout);
            outState.PutInt("BaseList.HeaderLayoutTextViewId", this.HeaderLayoutTextViewId);

            outState.PutBoolean("BaseList.SupportsTheme", this.SupportsTheme);
            outState.PutBoolean("BaseList.LongClickEnabled", this.LongClickEnabled);

            outState.PutInt("BaseList.listViewStoredIndex", this.listViewStoredIndex);
            outState.PutInt("BaseList.listViewStoredTop", this.listViewStoredTop);

            base.OnSaveInstanceState(outState);
        }


        /// <summary>
        /// The empty view starts hidden. HandleTopImage must follow SetListView, because it needs
        /// the ListView found there.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            EmptyView = FindView<TextView>(global::Android.Resource.Id.Empty);
            EmptyText = L.S["No data available"];
            EmptyView.NotDestroyed(ev => ev.Visibility = ViewStates.Gone);

            if (!ContentView.IsDestroyed())
            {
                SetListView(ContentView.FindViewOfType<AbsListView>());
                HandleTopImage();
            }
        }

        /// <summary>
        /// Returns early when ListHeader already exists, so the header is added only once, or when
        /// there is no ListView (for example a grid). Because the header is added before BindData
        /// sets an adapter, the ListView wraps its adapter in a HeaderViewListAdapter, which
        /// BindData checks for.
        /// </summary>
        private void HandleTopImage()
        {
            if (!ListHeader.IsDestroyed() || ListView.IsDestroyed())
                return;

            ListHeader = new FrameLayout(Context);
            ListHeader.SetBackgroundColor(Color.Transparent);
            ListView.AddHeaderView(ListHeader);

            var view = CaptureHeaderView();
            if (!view.IsDestroyed())
            {
                ListHeader.AddView(view);
                // The captured view is tied to the list's scrolling only when the theme enables
                // global parallax and the view is a ParallaxImageView; for any other view the cast
                // yields null and nothing happens.
                if (Theme.HasGlobalParallax)
                {
                    (view as Controls.ParallaxImageView).NotDestroyed(i => i.ScrollView = ListView);
                }
            }
        }

        /// <summary>
        /// SetupViewHolder must run before BindData. The first cell creation resolves the holder
        /// constructor from viewHolderType, and CellLayout may be replaced by the template.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (this.ApplicationItem != null)
                showTopContent = MitaDex.Global.DBBool(this.ApplicationItem["ShowContentInHeader"]);

            SetupViewHolder();
            if (Data != null)
            {
                BindData();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadScrollPosition();
        }

        /// <summary>
        /// Reassigning the flag pushes it into a handler that may have been created since it was
        /// set; the slider restarts only while the screen is shown.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            PullToRefreshEnabled = _pullToRefreshEnabled;
            if (_topContentImageSlider != null)
                _topContentImageSlider.Resume();
        }

        public override void OnHide()
        {
            base.OnHide();
            if (_topContentImageSlider != null)
                _topContentImageSlider.Pause();
        }

        public override void OnPause()
        {
            base.OnPause();
            SaveScrollPosition();
        }

        /// <summary>
        /// Event handlers are unhooked first, so no click or adapter callback reaches a
        /// half-destroyed screen. The holder list is detached before the loop, so it is already
        /// null while holders are cleaned. The list view is destroyed and cleared last, and later
        /// guards in this class check it through IsDestroyed().
        /// </summary>
        public override void OnDestroyView()
        {
            UnwireDataEvents();
            listview.NotDestroyed(lv =>
            {
                lv.ItemClick -= this.InternalItemClick;
                listview.ItemLongClick -= this.InternalItemLongClick;
            });

            if (OnAdapterChanged != null)
            {
                OnAdapterChanged.Unwire();
                OnAdapterChanged = null;
            }

            if (bjl != null)
            {
                bjl = null;
            }

            if (_topContentImageSlider != null)
            {
                _topContentImageSlider.Destroy();
                _topContentImageSlider = null;
            }

            if (viewholders != null)
            {
                var vh = viewholders;
                viewholders = null;
                foreach (var item in vh)
                {
                    item.Cleanup();
                    if (item.View != null)
                    {
                        item.View.Destroy();
                        item.View = null;
                    }
                    item.Dispose();
                }
            }

            listview.Destroy();
            listview = null;

            base.OnDestroyView();
        }

        #endregion

        #region Methods: Binding / Determining of CellType

        /// <summary>
        /// The slider is created once, 200 iPhone pixels tall converted to device pixels, with the
        /// style's TopImageTransitionDuration as its interval (8000 when unset). It replaces
        /// whatever ListHeader held.
        /// </summary>
        protected virtual void BuildTopContent(IList<TObject> cmsItems)
        {
            if (_topContentImageSlider == null)
            {
                _topContentImageSlider = new Controls.ImageSlider(Context);

                _topContentImageSlider.LayoutParameters = new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    Util.ConvertiPhonePixelsToThisDevicePixels(200)
                );

                _topContentImageSlider.TimerInterval = ApplicationItem.Style.GetValueAsInt("TopImageTransitionDuration", 8000);

                _topContentImageSlider.OnClick = BuildTopContent_OnItemClick;
                ListHeader.RemoveAllViews();
                ListHeader.AddView(_topContentImageSlider);
            }

            if (cmsItems != null)
            {
                // The items are passed on as IList<CMSListContent>; the slider is shown only when
                // there is at least one item.
                _topContentImageSlider.SetContent(cmsItems as IList<CMSListContent>, this);
                _topContentImageSlider.SetVisible(cmsItems.Count() > 0, true);
            }

            // A slider built while the screen is hidden starts paused; OnShow resumes it.
            if (!IsShown)
                _topContentImageSlider.Pause();
        }

        protected override void SetEmptyViewText(string value)
        {
            UIManager.Execute(() =>
            {
                EmptyView.NotDestroyed(v => v.SetNormalText(value, true));
            });
        }

        #endregion
        #region Methods

        /// <summary>
        /// A null instance is logged and ignored. A destroyed instance, or a missing
        /// ApplicationItem, returns without storing the view, so listview keeps its previous value.
        /// Each handler is removed before it is added, so repeated calls never attach it twice.
        /// </summary>
        protected void SetListView(AbsListView instance)
        {
            try
            {
                if (instance == null)
                {
                    if (ApplicationItem == null)
                        System.Log.Warning("BaseList: Invalid Listview instance (NULL)");
                    else
                        System.Log.Warning("BaseList: Invalid Listview instance (NULL) provided for Widget: {0} with caption: {1}", ApplicationItem.ControllerType, ApplicationItem.Caption);
                    return;
                }
                if (instance.IsDestroyed() || ApplicationItem == null)
                    return;
                listview = instance;
                _pullToRefreshHandler = new Helpers.ListView.PullToRefreshHandler(instance.GetParent(), instance, this.RefreshData, this.ApplicationItem.Style);
                _pullToRefreshHandler.Enabled = this.PullToRefreshEnabled;
                listview.ItemClick -= this.InternalItemClick;
                listview.ItemClick += this.InternalItemClick;
                // Long click is wired only if LongClickEnabled is already true at this point;
                // setting it later has no effect on an existing list view.
                if (LongClickEnabled)
                {
                    listview.ItemLongClick -= this.InternalItemLongClick;
                    listview.ItemLongClick += this.InternalItemLongClick;
                }
            }
            catch (Exception x)
            {
                System.Log.Error("Error initializing BaseList ListView: {0}", x);
            }
        }

        /// <summary>
        /// A missing or empty TempTemplate guid keeps the default TViewHolder. The found type must
        /// list exactly IViewHolder&lt;TObject&gt; among its interfaces, or it is rejected and the
        /// default is kept. A static "CellLayout" property on that type replaces CellLayout only
        /// when its value parses as an int above zero; for example "0" or non-numeric text is
        /// ignored.
        /// </summary>
        private void SetupViewHolder()
        {
            var templateItem = MitaDex.Global.DBGuidNull(this["TempTemplate"]);
            if (templateItem.HasValue && templateItem.Value != Guid.Empty)
            {
                itemTemplate = templateItem.Value;
                var type = DataManager.FindSollevanType(templateItem.Value);
                if (type != null)
                {
                    viewHolderType = type;

                    var interfaces = viewHolderType.GetInterfaces().Count(t => t.Equals(typeof(IViewHolder<TObject>)));
                    if (interfaces == 0)
                    {
                        System.Log.Error("The requested item template does not support content objects of type: '{0}'", typeof(TObject).FullName);
                        viewHolderType = null;
                        return;
                    }
                    var cellLayoutProperty = DataManager.GetProperty(viewHolderType, "CellLayout");
                    if (cellLayoutProperty != null)
                    {
                        int resourceId = 0;
                        if (int.TryParse(Convert.ToString(cellLayoutProperty.GetValue(null, null)) ?? string.Empty, out resourceId) && resourceId > 0)
                        {
                            this.CellLayout = resourceId;
                        }
                    }
                }
                else
                    System.Log.Warning("View holder with Pelvedor ID '{0}' not found.", itemTemplate);
            }
        }

        /// <summary>
        /// For example, if item 12 is first on screen and scrolled up by 40 pixels, this stores
        /// index 12 and top -40, which SetSelectionFromTop later restores exactly. An empty list
        /// stores top 0.
        /// </summary>
        protected void SaveScrollPosition()
        {
            if (!ListView.IsDestroyed())
            {
                View v = ListView.GetChildAt(0);
                listViewStoredIndex = ListView.FirstVisiblePosition;
                listViewStoredTop = (v == null) ? 0 : (v.Top);
            }
        }

        /// <summary>
        /// The restore is queued and skipped once the screen is disposed or when there is no
        /// ListView.
        /// </summary>
        protected void LoadScrollPosition()
        {
            UIManager.Execute(() =>
            {
                if (disposed)
                    return;

                if (ListView != null)
                {
                    ListView.SetSelectionFromTop(listViewStoredIndex, listViewStoredTop);
                }
            });
        }

        /// <summary>
        /// With no bjl set there is nothing to reload, so the request is ignored.
        /// </summary>
        public override void RefreshData()
        {
            if (bjl != null)
                base.RefreshData();
        }

        /// <summary>
        /// After each load, pull-to-refresh is enabled only if bjl reports CanRefresh, and the
        /// handler's loading state is cleared so its indicator stops.
        /// </summary>
        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();
            PullToRefreshEnabled = this.bjl != null ? bjl.CanRefresh : false;
            if (_pullToRefreshHandler != null)
                _pullToRefreshHandler.Loading = false;
        }

        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
            HideBusyView();
            PullToRefreshEnabled = this.bjl != null ? bjl.CanRefresh : false;
            if (_pullToRefreshHandler != null)
                _pullToRefreshHandler.Loading = false;
        }

        #endregion

        #region Data Binding Methods

        /// <summary>
        /// Binding is abandoned with a warning when the screen is gone, the list view is destroyed,
        /// there is no Data, or the view or context is unavailable.
        /// </summary>
        internal override void BindData()
        {
            base.BindData();
            HideBusyView();
            if (disposed || listview.IsDestroyed() || Data == null || !IsViewAvailable || Context.IsDisposed())
            {
                System.Log.Warning("There is either no active instance of the ListView or the DataSource. Please provide a valid instance of the datasource");
                return;
            }
            IListAdapter adapter = null;

            bool useObjectAdapter = false;
            bool useSeperatedListAdapter = false;
            var data = Data;
            if (data.Count > 0)
            {
                // Grouped data uses separate sections only when there is more than one group. For
                // example, keys A, A, B give sections "A" (2 items) and "B" (1 item), but keys A,
                // A, A fall through to the flat adapter over all items. A null key becomes an
                // empty section title.
                if (GroupByExpression != null)
                {
                    var list = ApplyGroupBy(data);
                    if (OrderGroupsBy != null)
                        list = list.OrderBy(OrderGroupsBy);
                    if (list.Count() > 1)
                    {
                        adapter = new SeparatedListAdapter(Context, HeaderLayout, this.InternalGetViewForHeader, HeaderLayoutTextViewId) { Container = listview };
                        seperatedObjectAdapter = adapter as SeparatedListAdapter;
                        useSeperatedListAdapter = true;
                        foreach (var item in list)
                        {
                            var sAdapter = adapter as SeparatedListAdapter;
                            sAdapter.AddSection(item.Key ?? string.Empty, new ObjectAdapter<TObject>(Context, this.CellLayout, ApplySort(item), this.InternalDrawCell, this.InternalCreateCell));
                        }
                    }
                }
                if (adapter == null)
                {
                    // The first binding creates the adapter directly. Later bindings swap its
                    // Elements on the UI queue and recheck disposal and the list view there,
                    // locking again because that work runs later, outside this lock.
                    lock (cleanupLock)
                    {
                        if (objectAdapter == null)
                        {
                            objectAdapter = new ObjectAdapter<TObject>(Context, this.CellLayout, data, InternalDrawCell, InternalCreateCell);
                        }
                        else
                        {
                            UIManager.Execute(() =>
                            {
                                if (!disposed && !listview.IsDestroyed())
                                {
                                    lock (cleanupLock)
                                        objectAdapter.NotDisposed(a => a.Elements = data);
                                }

                            });
                        }

                        useObjectAdapter = true;
                        adapter = objectAdapter;
                    }
                }
                HideEmptyView();
            }
            else
            {
                // With no items, any existing adapters are emptied and adapter stays null, so the
                // UI step below leaves an already assigned adapter in place (now empty) and
                // assigns nothing new.
                lock (cleanupLock)
                {
                    if (objectAdapter != null)
                        objectAdapter.Elements = new List<TObject>();
                    if (seperatedObjectAdapter != null)
                        seperatedObjectAdapter.Clear();
                }
                ShowEmptyView();
            }
            UIManager.Execute(() =>
            {
                if (disposed || listview.IsDestroyed())
                    return;

                // A list without an adapter, or any grouped binding, always gets the newly built
                // adapter assigned.
                if (listview.Adapter == null | useSeperatedListAdapter)
                {
                    listview.Adapter = adapter;
                }
                else
                {
                    // A ListView with header views wraps the adapter. The adapter is replaced only
                    // when the wrapped kind differs from the kind needed now, or none is wrapped.
                    var hvfAdapter = listview.Adapter as HeaderViewListAdapter;
                    if (hvfAdapter != null)
                    {
                        // Replaces the adapter only when the header wrapper holds none, or holds
                        // the other kind; otherwise the existing flat adapter is kept and just
                        // notified.
                        if (hvfAdapter.WrappedAdapter == null || (useSeperatedListAdapter && hvfAdapter.WrappedAdapter is ObjectAdapter<TObject>) || (useObjectAdapter && hvfAdapter.WrappedAdapter is SeparatedListAdapter))
                            listview.Adapter = adapter;
                    }
                    // A BaseAdapter is refreshed in place, which keeps the scroll position. Any
                    // other adapter is reassigned, with the position saved and restored around the
                    // swap.
                    var adt = adapter as BaseAdapter;
                    if (adt != null)
                    {
                        adt.NotifyDataSetChanged();
                    }
                    else if (adapter != null)
                    {
                        SaveScrollPosition();
                        listview.Adapter = adapter;
                        LoadScrollPosition();
                    }
                }

                // Listeners receive the adapter that was built, which is null when the data was
                // empty.
                if (OnAdapterChanged != null)
                {
                    OnAdapterChanged(this, new AdapterEventArgs(adapter));
                }


                // The top slider is rebuilt from the full data on every binding while top content
                // is enabled.
                if (showTopContent)
                {
                    BuildTopContent(data);
                }
            }, this);
        }



        #endregion

        #region Lazy Loading

        /// <summary>
        /// Runs only while a list view exists, no load is pending, and bjl supports
        /// ICanLoadMoreData. The flag is set before queueing, so repeated draws of the last row
        /// queue only one request. The load runs on a thread-pool thread, and the flag clears once
        /// LoadMoreData returns or when no more data is available.
        /// </summary>
        private void ContinueLazyLoading()
        {
            if (disposed || listview.IsDestroyed() || _loading || bjl == null || !(bjl is ICanLoadMoreData))
                return;

            _loading = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (disposed || listview.IsDestroyed())
                    return;
                _loading = true;
                if (bjl != null)
                {
                    var loadMore = bjl as ICanLoadMoreData;
                    if (loadMore != null && loadMore.HasMoreData)
                    {
                        loadMore.LoadMoreData();
                    }
                }
                _loading = false;
            });
        }

        #endregion

        #region Creating/Drawing the Listcell

        /// <summary>
        /// Section headers from SeparatedListAdapter are wrapped in a BaseView when needed, so
        /// GetViewForHeader can look up its child views.
        /// </summary>
        private View InternalGetViewForHeader(View instance)
        {
            Arg.NotNull("instance", instance);
            var container = instance as BaseView;
            if (!(instance is BaseView))
                container = BaseView.GetInstance(instance);
            GetViewForHeader(container);
            return container;
        }

        /// <summary>
        /// Themed headers get the style's title color on the color block and the title text, the
        /// style's background color on the main layout, and a fixed 14dip title size.
        /// </summary>
        protected virtual void GetViewForHeader(BaseView instance)
        {
            Arg.NotNull("instance", instance);
            if (SupportsTheme)
            {
                instance.FindView<View>(Resource.Id.blockColor).SetBackgroundColor(ApplicationItem.Style.TitleColor);
                instance.FindView<LinearLayout>(Resource.Id.mainLayout).SetBackgroundColor(ApplicationItem.Style.Colors["BackgroundColor"]);

                var title = instance.FindView<TextView>(Resource.Id.titleTextView);
                title.SetTextColor(ApplicationItem.Style.TitleColor);
                title.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 14);
            }
        }

        /// <summary>
        /// The view is taken by ref so that the adapter keeps the BaseView wrapper created here. A
        /// holder is built only when the Tag is empty, so recycled views keep their existing
        /// holder.
        /// </summary>
        private void InternalCreateCell(ref View instance)
        {
            var container = instance as BaseView;
            if (container == null)
                instance = container = BaseView.GetInstance(instance);

            if (instance.IsDestroyed())
                return;

            // The constructor taking (BaseView, Style) is preferred and (BaseView) is the
            // fallback. It is resolved once, so a viewHolderType set after the first cell is
            // created is not used.
            if (_ctor == null)
            {
                if (viewHolderType != null)
                {
                    _ctor = viewHolderType.GetConstructor(new Type[] { typeof(BaseView), typeof(Style) });
                    if (_ctor == null)
                        _ctor = viewHolderType.GetConstructor(new Type[] { typeof(BaseView) });
                }
                else
                {
                    _ctor = typeof(TViewHolder).GetConstructor(new Type[] { typeof(BaseView), typeof(Style) });
                    if (_ctor == null)
                        _ctor = typeof(TViewHolder).GetConstructor(new Type[] { typeof(BaseView) });
                }
            }

            if (container.Tag == null)
            {
                if (_ctor.GetParameters().Length == 2)
                    container.Tag = (TViewHolder)_ctor.Invoke(new object[] { container, this.ApplicationItem.Style });
                else
                    container.Tag = (TViewHolder)_ctor.Invoke(new object[] { container });
            }

            viewholders.Add((TViewHolder)container.Tag);

            CreateCell((TViewHolder)container.Tag);
        }

        /// <summary>
        /// The default gives the holder the screen's style and applies its theme; overrides can add
        /// per-holder setup.
        /// </summary>
        protected virtual void CreateCell(TViewHolder view)
        {
            view.Style = this.ApplicationItem.Style;
            view.ApplyTheme();
        }

        /// <summary>
        /// The holder receives its item before DrawCell runs. Drawing the last row of Data starts
        /// lazy loading, except when that row is position 0. For example, with 20 items, drawing
        /// row 19 triggers it, but a single-item list never does.
        /// </summary>
        private void InternalDrawCell(int position, View instance, TObject item)
        {
            var container = instance as BaseView;
            if (container.IsDestroyed())
            {
                container = BaseView.GetInstance(instance);
                instance = container;
            }
            var view = container.Tag as TViewHolder;
            if (view == null)
            {
                System.Log.Error("Viewholder not set");
                return;
            }
            view.DataObject = item;
            if (Data != null && Data.Count - 1 == position)
            {
                if (position != 0)
                {
                    ContinueLazyLoading();
                }
            }
            DrawCell(position, view, item);
        }



        /// <summary>
        /// Themed cells use a state background. With alternation allowed, even rows (0, 2, 4) take
        /// the alternating color and odd rows take CellBackgroundColor. With alternation off, every
        /// row takes the alternating branch. The pressed color is CellSelectionColor when the style
        /// defines it, otherwise BodyColor.FromAlpha(0.35f).
        /// </summary>
        protected virtual void DrawCell(int position, TViewHolder view, TObject item)
        {
            if (view.View.IsDestroyed())
                return;

            if (SupportsTheme)
            {
                bool useAlternatingColors = !AllowAlternatingColors || position % 2 == 0;
                if (_pressedBackgroundColor == default(Color))
                    _pressedBackgroundColor = ApplicationItem.Style.HasColor("CellSelectionColor", true)
                        ? ApplicationItem.Style.Colors["CellSelectionColor"]
                        : ApplicationItem.Style.BodyColor.FromAlpha(0.35f);
                if (useAlternatingColors)
                    if (_alternateBackgroundColor == default(Color))
                        _alternateBackgroundColor = ApplicationItem.Style.Colors["CellAlternatingBackgroundColor", "CellBackgroundColor"];

                if (!useAlternatingColors)
                    if (_defaultBackgroundColor == default(Color))
                        _defaultBackgroundColor = ApplicationItem.Style.Colors["CellBackgroundColor"];

                view.View.SetBackgroundDrawable(useAlternatingColors ? GetCellBackground(_alternateBackgroundColor, _pressedBackgroundColor) : GetCellBackground(_defaultBackgroundColor, _pressedBackgroundColor));
            }
            else
            {
                // An unthemed cell has its background removed instead.
                view.View.DestroyBackground(true);
            }

            // Title, subtitle and image are set only for the delegates that were supplied; a null
            // item leaves the holder's content untouched.
            if (item != null)
            {
                if (GetTitle != null)
                    view.SetTitle(GetTitle(item));
                if (GetSubtitle != null)
                    view.SetSubTitle(GetSubtitle(item));
                if (GetImage != null)
                    view.SetImage(GetImage(item));
            }
        }

        /// <summary>
        /// A StateListDrawable uses the first state set that matches, in the order added. Focused
        /// or pressed shows the pressed color; the last entry requires both states to be absent and
        /// shows the normal color.
        /// </summary>
        private Drawable GetCellBackground(Color normalColor, Color pressedColor)
        {
            var colorDrawableNormal = new ColorDrawable(normalColor);
            var colorDrawablePressed = new ColorDrawable(pressedColor);

            var cellBackground = new StateListDrawable();

            cellBackground.AddState(new int[] { global::Android.Resource.Attribute.StateFocused }, colorDrawablePressed);

            cellBackground.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, colorDrawablePressed);

            cellBackground.AddState(new[] { -global::Android.Resource.Attribute.StatePressed, -global::Android.Resource.Attribute.StateFocused }, colorDrawableNormal);

            return cellBackground;
        }

        #endregion

        #region ItemClickEvents

        /// <summary>
        /// A click on a row whose Tag is not a TViewHolder, such as the ListHeader frame, is logged
        /// and dropped.
        /// </summary>
        private void InternalItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var view = e.View.Tag as TViewHolder;
            if (view == null)
            {
                System.Log.Warning("Unable to cast the object to a view holder");
                return;
            }
            ItemClick(view);
        }

        /// <summary>
        /// Hook for subclasses; the default does nothing.
        /// </summary>
        protected virtual void ItemClick(TViewHolder view)
        {

        }

        private void InternalItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var view = e.View.Tag as TViewHolder;
            if (view == null)
            {
                System.Log.Warning("Unable to cast the object to a view holder");
                return;
            }
            ItemLongClick(view);
        }

        protected virtual void ItemLongClick(TViewHolder view)
        {

        }

        #endregion

        #region EmptyView / ActivityIndicator (IIndicatableView)

        /// <summary>
        /// The empty view is hidden while busy, so the two are never shown together by this path.
        /// </summary>
        internal override void ShowBusyView()
        {
            base.ShowBusyView();
            HideEmptyView();
            ShowActivityIndicator(null);
        }

        /// <summary>
        /// Skipped after teardown, because the indicator belongs to a view that no longer exists.
        /// </summary>
        internal override void HideBusyView()
        {
            if (disposed || listview.IsDestroyed())
                return;
            HideActivityIndicator();
        }

        /// <summary>
        /// The fade-in (400 ms) runs only when the empty view is not already visible, so repeated
        /// calls do not restart the animation.
        /// </summary>
        internal override void ShowEmptyView()
        {
            UIManager.Execute(() =>
            {
                HideBusyView();
                EmptyView.NotDestroyed(v =>
                {
                    if (v.Visibility != ViewStates.Visible)
                    {
                        v.Visibility = ViewStates.Visible;
                        v.FadeIn(400);
                    }
                });
            });
        }

        internal override void HideEmptyView()
        {
            UIManager.Execute(() =>
            {
                EmptyView.NotDestroyed(v => v.Visibility = ViewStates.Gone);
            });
        }

        #endregion

        #region Seperated ListAdapter

        /// <summary>
        /// Builds one section per element of list, titled by sectionFunc and filled by objectFunc,
        /// with the same cell callbacks BindData uses. The result is only returned; the caller must
        /// assign it to the list.
        /// </summary>
        protected SeparatedListAdapter BuildSeperatedObjectAdapter<TData>(IList<TData> list,
                                                                        Func<TData, string> sectionFunc,
                                                                        Func<TData, IList<TObject>> objectFunc
            )
        {
            var seplist = new SeparatedListAdapter(Context, this.HeaderLayout, InternalGetViewForHeader, HeaderLayoutTextViewId);
            foreach (var item in (list as IEnumerable<TData>))
            {
                seplist.AddSection(sectionFunc.Dispatch(item), new ObjectAdapter<TObject>(Context, this.CellLayout, objectFunc.Dispatch(item), this.InternalDrawCell, this.InternalCreateCell), 1);
            }
            return seplist;
        }

        #endregion

        #region Theme

        /// <summary>
        /// Unsubscribes at once, so that each load applies the divider only once. The divider is
        /// the loaded image tinted with CellSeperatorColor, one pixel high, and is set on the UI
        /// queue only while the ListView exists.
        /// </summary>
        private void LoadedSeperator(object sender, EventArgs e)
        {
            if (this.IsDisposed())
                return;
            var proxy = sender as DWImageProxy;
            proxy.OnLoaded -= LoadedSeperator;
            UIManager.Execute(() =>
                {
                    if (!ListView.IsDestroyed() && proxy.IsLoaded)
                    {
                        ListView.Divider = proxy.Image.SetColor(this.ApplicationItem.Style.Colors["CellSeperatorColor"], false);
                        ListView.DividerHeight = 1;
                    }
                }, this);

        }

        /// <summary>
        /// A separator image, when the style has one, is used directly if cached or after it loads.
        /// Without an image, a visible CellSeperatorColor (alpha above zero) produces a tinted
        /// one-pixel divider, and a fully transparent color hides the dividers with height 0.
        /// </summary>
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            if (!SupportsTheme)
                return;
            if (ListView != null)
            {
                string image = ApplicationItem.Style.Images["CellSeperatorImage"];
                if (!string.IsNullOrEmpty(image))
                {
                    var proxy = Runtime.ApplicationInstance.AppImageCache.GetImage(ListView, image, ImageRequestSize.Mobile, CacheMode.Persistent);
                    if (proxy != null)
                    {
                        if (proxy.IsLoaded)
                        {
                            LoadedSeperator(proxy, null);
                        }
                        else
                        {
                            proxy.OnLoaded -= LoadedSeperator;
                            proxy.OnLoaded += LoadedSeperator;
                            proxy.Load(listview);
                        }
                    }
                }
                else
                {
                    if (global::Android.Graphics.Color.GetAlphaComponent(this.ApplicationItem.Style.Colors["CellSeperatorColor"]) > 0)
                    {
                        ListView.Divider = ImageHandler.GetColoredResource(this.ApplicationItem.Style, 2131165322, this.ApplicationItem.Style.Colors["CellSeperatorColor"]);
                        ListView.DividerHeight = 1;
                    }
                    else
                    {
                        ListView.DividerHeight = 0;
                    }
                }
            }
            // The empty view's text color is set by reflection: a TextColor property is used when
            // present, and the return stops SetTextColor(int) from being applied as well.
            if (EmptyView != null)
            {
                var evType = EmptyView.GetType();
                var textColorProperty = evType.GetProperty("TextColor");
                if (textColorProperty != null)
                {
                    textColorProperty.SetValue(EmptyView, ApplicationItem.Style.BodyColor, null);
                    return;
                }
                var textColorMethod = evType.GetMethod("SetTextColor", new Type[] { typeof(int) });
                if (textColorMethod != null)
                {
                    textColorMethod.Invoke(EmptyView, new object[] { ApplicationItem.Style.BodyColor });
                }
            }
        }

        #endregion

        #region Mini Detail

        /// <summary>
        /// Slider clicks reuse ItemClick by building a throwaway holder around a new empty view
        /// with the cached cell constructor. Nothing happens before the first cell is created or
        /// while the screen is hidden, and any failure is logged.
        /// </summary>
        private void BuildTopContent_OnItemClick(CMSListContent item)
        {
            try
            {
                if (item != null && _ctor != null && this.IsShown)
                {
                    var instance = BaseView.GetInstance(new View(base.Activity));

                    var args = (_ctor.GetParameters().Length != 2)
                        ? new object[] { instance }
                        : new object[] { instance, this.ApplicationItem.Style };
                    var view = (IViewHolder<CMSListContent>)_ctor.Invoke(args);

                    view.DataObject = item;
                    ItemClick(view as TViewHolder);
                }
            }
            catch (Exception ex)
            {
                System.Log.Error("Error opening Featured item: {0}", ex.ToString());
            }
        }

        #endregion

        #region Nested type: AdapterEventArgs

        /// <summary>
        /// Carries the adapter from BindData to OnAdapterChanged listeners; it is null after an
        /// empty binding.
        /// </summary>
        internal class AdapterEventArgs : EventArgs
        {
            public IListAdapter Adapter { get; set; }

            public AdapterEventArgs(IListAdapter adapter)
            {
                Adapter = adapter;
            }
        }

        #endregion
    }
}
