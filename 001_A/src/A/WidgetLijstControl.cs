/*
 * Shows CMSListContent entries in a GridView under a header (name, subscript and description)
 * taken from a CMSListContent passed in the item's arguments. Loading is event-driven.
 * AttachListeners subscribes to the UH, XH, AH and FH events, and results arrive through PIW into
 * listItems. The busy-changed handler then calls PopulateListView, which passes BindAdapter to
 * HM.RE. BindAdapter creates the XF adapter once and afterwards only swaps its list. Binding the
 * last cell asks for more data, and LoadMoreData runs on the thread pool when qv is a TLE. Tapping
 * a cell opens a BWE child item for the entry whose id its holder stores. OnDestroyView detaches
 * the handlers and drops the view references.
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
using Pelvedor;

namespace A
{

    sealed class WidgetLijstControl : ZB<Pelvedor.CMSListContent>
    {
        /// <summary>
        /// The header source, read from the item's arguments in IIW. When it is null, the header is
        /// hidden.
        /// </summary>
        private Pelvedor.CMSListContent DataContent;

        private GridView gridView;
        private LinearLayout layoutBlueprint;
        private TextView lblRefresh;
        private TextView lblName;
        private TextView lblDescription;
        private TextView lblSubscript;
        private View lineTop;
        private View lineBottom;
        private FQE DataSourceToUse;
        /// <summary>
        /// A copy made in PIW. While it is null, PopulateListView does nothing, and OnViewCreated
        /// binds it if it arrived first.
        /// </summary>
        private List<CMSListContent> listItems;
        private bool isClosing;
        private XF<Pelvedor.CMSListContent> gridAdapter;
        /// <summary>
        /// Either 3 or 4, set in IIW. FindCellViews divides the screen width by it, so it must be
        /// set before cells are created, or that division is by zero.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Created in OnViewCreated because it needs gridView. The error and busy handlers use it
        /// directly.
        /// </summary>
        private BOW loadMoreController;
        /// <summary>
        /// Stored separately so the value survives until the controller exists, and OnViewCreated
        /// pushes it then.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// Set before a load is queued, so repeated binding of the last cell does not queue a
        /// second one.
        /// </summary>
        private bool isLoadingMore;

        public WidgetLijstControl() : base(2130903152, 2131493001)
        {
        }

        public WidgetLijstControl(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Compiled once and shared by all instances. PopulateBlueprint reads two named groups from
        /// it.
        /// </summary>
        private static readonly Regex NameRegex = new Regex(HRV.W(71733), RegexOptions.Compiled);

        internal override bool CWW
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Setting it forwards the value to the controller's D when a controller exists. Before
        /// OnViewCreated, the value is only stored.
        /// </summary>
        internal bool IsRefreshing
        {
            get
            {
                return refreshing;
            }
            set
            {
                refreshing = value;
                if (loadMoreController != null)
                {
                    loadMoreController.D = value;
                }
            }
        }

        /// <summary>
        /// Finds every view by id. AttachListeners runs here and again in GYE; this is harmless
        /// because it detaches first.
        /// </summary>
        protected override void HIW()
        {
            base.HIW();

            if (Pelvedor.AndroidExtensions.V(this)) return;
            AttachListeners();
            gridView = HDW<GridView>(2131493256);
            lblRefresh = HDW<TextView>(Android.Resource.Id.Empty);
            layoutBlueprint = HDW<LinearLayout>(2131493105);

            lblName = HDW<TextView>(2131493072);
            lblDescription = HDW<TextView>(2131493073);
            lblSubscript = HDW<TextView>(2131493253);
            lineTop = HDW<View>(2131493254);
            lineBottom = HDW<View>(2131493255);
            // The label becomes the grid's empty view, so Android shows it while the adapter has
            // no items.
            var emptyPerspective = Pelvedor.AndroidExtensions.NotDestroyed(gridView, x => x.EmptyView = lblRefresh);

        }

        /// <summary>
        /// Needs lblRefresh and gridView from HIW. The grid gets 4 columns when the layout setting
        /// equals one value, and 3 otherwise, including when the setting is null.
        /// </summary>
        protected override void IIW()
        {
            base.IIW();
            lblRefresh.Text = KV.J[HRV.W(71482)];
            if (ApplicationItem != null)
            {
                DataContent = BTE.I<Pelvedor.CMSListContent>(ApplicationItem, HRV.W(71519), null);
                columnCount = ApplicationItem[HRV.W(66381)] == HRV.W(3026) ? 4 : 3;
                gridView.SetNumColumns(columnCount);
            }
        }

        protected override void FEW()
        {
            var indicator = KWW<object>(null, false).ConfigureAwait(false);
            PopulateBlueprint();
            base.FEW();
        }

        /// <summary>
        /// If items arrived before the view existed, they are bound now instead of waiting for the
        /// next busy change.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            loadMoreController = new BOW(((BB)this).HDW, gridView, new Action(IEW), ApplicationItem.Style);
            loadMoreController.D = IsRefreshing;
            if (listItems != null)
            {
                PopulateListView();
            }
        }

        /// <summary>
        /// Paired with YYE, which removes what is attached here. Assigning IsRefreshing to itself
        /// sends the stored value to the controller again.
        /// </summary>
        public override void GYE()
        {
            base.GYE();
            AttachItemClick();
            IsRefreshing = refreshing;
            var indicator = KWW<object>(null, false).ConfigureAwait(false);
        }

        public override void YYE()
        {
            DetachItemClick();
            base.YYE();
        }

        /// <summary>
        /// First the refresh state is reset to whether qv can refresh (false without qv), the
        /// controller flag is cleared and the indicator is hidden. Then the error is examined. Only
        /// a WebException with a response is read. If its body contains one marker text, ignoring
        /// case, the no-connection message is posted. Any failure while reading goes to Debug and
        /// is swallowed.
        /// </summary>
        void OnRequestError(object sender, System.UnhandledExceptionEventArgs e)
        {
            IsRefreshing = qv != null ? qv.CanRefresh : false;
            loadMoreController.bk_ = false;
            HideActivityIndicator();

            if (e != null)
            {
                try
                {
                    var we = e.ExceptionObject as System.Net.WebException;
                    if (we != null)
                        if (we.Response != null)
                        {
                            var text = new StreamReader(we.Response.GetResponseStream()).ReadToEnd();
                            if (!string.IsNullOrEmpty(text))
                            {
                                if (text.ToLower().Contains(HRV.W(71530).ToLower()))
                                {
                                    HM.RE(new Action(NoInternetConnection));
                                }
                            }
                        }
                }
                catch (Exception z)
                {
                    z.Debug();
                }
            }
        }

        protected override void PIW(ICollection<CMSListContent> items)
        {
            base.PIW(items);
            // ToList makes a new list, so later changes to the passed collection do not change
            // listItems. An empty collection gives an empty list, which PopulateListView reports
            // as no data.
            listItems = items.ToList();
        }

        /// <summary>
        /// With a match, the two named groups fill the name and subscript labels. Without one, the
        /// whole name goes to lblName and the subscript gets empty text, with false as the last
        /// argument.
        /// </summary>
        void PopulateBlueprint()
        {
            if (DataContent == null)
            {
                layoutBlueprint.Visibility = ViewStates.Gone;
                return;
            }

            // DataContent.Name must not be null, because Regex.Match throws on null input.
            var matches = NameRegex.Match(DataContent.Name);
            // name and subscript
            if (matches != null && matches.Success && matches.Groups.Count > 1)
            {
                Pelvedor.AndroidExtensions.ajh(lblName, matches.Groups[HRV.W(18029)].Value ?? DataContent.Name, true);
                Pelvedor.AndroidExtensions.ajh(lblSubscript, matches.Groups[HRV.W(18491)].Value ?? string.Empty, true);
            }
            else
            {
                // name only
                Pelvedor.AndroidExtensions.ajh(lblName, DataContent.Name, true);
                Pelvedor.AndroidExtensions.ajh(lblSubscript, string.Empty, false);
            }

            // description
            Pelvedor.AndroidExtensions.ajh(lblDescription, DataContent.Description, true);

            Pelvedor.AndroidExtensions.V(lblDescription, lblDescription.Text);
            Pelvedor.AndroidExtensions.V(lblSubscript, lblSubscript.Text);
        }

        // Handler for the item click event
        void OnItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            var id = ((CellHolder)args.View.Tag).Id.ToString();
            OpenContent(listItems.FirstOrDefault(x => { return x.Id.ToString() == id; }));
        }

        /// <summary>
        /// Reuses one child item across taps, created as a BWE on the first tap. The caption comes
        /// from the header label's text, and DataObject is the entry's id as a string.
        /// </summary>
        void OpenContent(Pelvedor.CMSListContent content)
        {
            if (content == null) return;
            if (DataSourceToUse == null)
            {
                DataSourceToUse = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(BWE), true);
            }

            var variant = DataSourceToUse.CopyProperties(null);

            DataSourceToUse.Caption = lblName.Text;
            DataSourceToUse.Widget = ApplicationItem.Widget;
            DataSourceToUse.DataObject = content.Id.ToString();
            DataSourceToUse.Arguments[HRV.W(71567)] = content.ExternalDataSourceID;

            ((BB)this).TDW(DataSourceToUse);
        }

        /// <summary>
        /// Returns while GH is set, while the view is unavailable, or before any items arrive. An
        /// empty list puts the no-data text on the empty label and still binds, so the grid shows
        /// its empty view.
        /// </summary>
        internal void PopulateListView()
        {
            if (isClosing || GH || listItems == null || !IsViewAvailable)
                return;

            if (listItems.Count == 0)
            {
                var nodata = Pelvedor.AndroidExtensions.ajh(lblRefresh, KV.J[HRV.W(71588)], false);
            }

            HM.RE(new Action(BindAdapter));
        }

        /// <summary>
        /// Builds a CellHolder for a new cell view and keeps it in Tag for BindCell. For example, a
        /// screen 1080 pixels wide gives 1080/3-5 = 355 with 3 columns, or 1080/4-5 = 265 with 4.
        /// Integer division drops any remainder, and the same value is used for width and height.
        /// </summary>
        void FindCellViews(ref View convertView)
        {
            if (isClosing || GH) return;

            RCE.I(HRV.W(18412), convertView);

            var finder = RA.D(convertView);
            var holder = new CellHolder();
            holder.Image = finder.D<DWImageView>(2131493139);
            holder.Image.ShowDefaultImage = true;
            var width = TR.D.Resources.DisplayMetrics.WidthPixels / columnCount - 5; // hacked, padding is not taking care, if (widthPixels / columnCount) * columnCount < widthPixels
            holder.Image.LayoutParameters = new LinearLayout.LayoutParams(
                    (int)DF.V(width, ComplexUnitType.Px),
                    (int)DF.V(width, ComplexUnitType.Px));

            convertView.Tag = holder;
        }

        /// <summary>
        /// Stores the entry id for OnItemClick. The image comes from Url through KHE.J, or from
        /// ImageId when Url is empty. With neither, ImageUrl is not assigned.
        /// </summary>
        void BindCell(int position, View convertView, CMSListContent itemAtPosition)
        {
            if (isClosing || GH) return;

            var holder = (CellHolder)convertView.Tag;
            holder.Id = itemAtPosition.Id;
            if (!string.IsNullOrEmpty(itemAtPosition.Url))
            {
                var url = KHE.J(itemAtPosition);
                try
                {
                    // When the url contains one marker, everything from the last occurrence of a
                    // second marker is replaced by a third text plus the original extension. If
                    // the second marker is absent, LastIndexOf gives -1 and Remove throws before
                    // url is reassigned, so the catch leaves the url unchanged.
                    if (url.Contains(HRV.W(71629)))
                    {
                        url = url.Remove(url.LastIndexOf(HRV.W(2643))) + HRV.W(71650) + Path.GetExtension(url);
                    }
                }
                catch (Exception x)
                {
                    x.Debug();
                }
                holder.Image.ImageUrl = url;
            }
            else if (!string.IsNullOrEmpty(itemAtPosition.ImageId))
            {
                holder.Image.ImageUrl = itemAtPosition.ImageId;
            }

            // try to refresh more thumbnails before the user scrolls that far down
            if (position != 0 && gridAdapter != null)
                if (gridAdapter.Count - 1 == position)
                    GetMoreData();
        }

        /// <summary>
        /// Only a TLE source can load further pages.
        /// </summary>
        void GetMoreData()
        {
            if (GH || isClosing || isLoadingMore || qv == null || !(qv is TLE))
                return;

            isLoadingMore = true;
            var queued = ThreadPool.QueueUserWorkItem(new WaitCallback(LoadMoreData));
        }

        /// <summary>
        /// The checks sit inside the posted action, so they are evaluated when it runs, not when it
        /// is queued.
        /// </summary>
        protected void ShowNoInternet(string msg)
        {
            // To test, disable WiFi and wires before starting the application.
            HM.RE(() =>
            {
                if (!isClosing)
                {
                    if (!GH)
                    {
                        var forlb = Pelvedor.AndroidExtensions.NotDestroyed(lblRefresh, x => Pelvedor.AndroidExtensions.ajh(x, msg, true));
                    }
                }
            });
        }

        /// <summary>
        /// Detaching first keeps repeated calls from adding a second ItemClick or event handler.
        /// Removing a handler that was never added has no effect.
        /// </summary>
        void AttachItemClick()
        {
            DetachItemClick();
            gridView.ItemClick += OnItemClick;
            AttachListeners();
        }

        void DetachItemClick()
        {
            Pelvedor.AndroidExtensions.NotDisposed(gridView, x => x.ItemClick -= OnItemClick);
            DetachListeners();
        }

        /// <summary>
        /// The handlers are detached before the references are cleared, so events raised afterwards
        /// do not reach this instance.
        /// </summary>
        public override void OnDestroyView()
        {
            DetachItemClick();

            if (qv != null)
            {
                qv = null;
            }

            Pelvedor.AndroidExtensions.O(gridView);
            gridView = null;
            layoutBlueprint = null;
            lblRefresh = null;
            lblName = null;
            lblDescription = null;
            lblSubscript = null;
            DataContent = null;
            lineTop = null;
            lineBottom = null;
            DataSourceToUse = null;
            listItems = null;
            gridAdapter = null;

            base.OnDestroyView();
        }

        /// <summary>
        /// When a request ends, the refresh state follows qv.CanRefresh, the controller flag is
        /// cleared, the indicator is hidden and the list is bound again.
        /// </summary>
        protected void OnBusyChanged(object sender, EventArgs e)
        {
            if (isClosing || GH) return;

            IsRefreshing = qv != null && qv.CanRefresh;
            loadMoreController.bk_ = false;
            HideActivityIndicator();
            PopulateListView();
        }

        /// <summary>
        /// The indicator appears only while nothing is shown yet, so later page loads keep the grid
        /// visible.
        /// </summary>
        protected void OnRequestingData(object sender, EventArgs e)
        {
            if (isClosing || GH) return;

            if (listItems == null || listItems.Count == 0)
            {
                ShowActivityIndicator(null);
            }
        }

        /// <summary>
        /// Unsubscribes itself after its first call. Later loads reach it only after
        /// AttachListeners adds it again.
        /// </summary>
        protected void OnContentLoaded(object sender, EventArgs e)
        {
            if (isClosing || GH) return;

            if (listItems == null || listItems.Count == 0)
            {
                ShowActivityIndicator(null);
            }

            UH -= OnContentLoaded;
        }

        protected void DetachListeners()
        {
            UH -= OnContentLoaded;
            XH -= OnRequestingData;
            AH -= OnBusyChanged;
            FH -= OnRequestError;
        }

        protected void AttachListeners()
        {
            DetachListeners();

            UH += OnContentLoaded;
            XH += OnRequestingData;
            AH += OnBusyChanged;
            FH += OnRequestError;
        }

        /// <summary>
        /// Requires HIW to have run, because the name, subscript and description labels and both
        /// lines are used without a null check.
        /// </summary>
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            lblName.SetTextColor(ApplicationItem.Style.TitleColor);
            lblSubscript.SetTextColor(ApplicationItem.Style.SubscriptColor);
            lblDescription.SetTextColor(ApplicationItem.Style.BodyColor);
            lineTop.SetBackgroundColor(ApplicationItem.Style.O[HRV.W(71655), HRV.W(38444)]);
            lineBottom.SetBackgroundColor(ApplicationItem.Style.O[HRV.W(71655), HRV.W(38444)]);

            if (lblRefresh != null)
            {
                Pelvedor.AndroidExtensions.V(lblRefresh, ApplicationItem.Style, "");
                lblRefresh.SetTextColor(ApplicationItem.Style.BodyColor);
                lblRefresh.SetBackgroundColor(ApplicationItem.Style.O[HRV.W(38283)]);
            }
        }

        void NoInternetConnection()
        {
            ShowNoInternet(KV.J[HRV.W(71684)]);
        }

        /// <summary>
        /// The first call creates the adapter over listItems with FindCellViews and BindCell as
        /// callbacks, then returns. Later calls assign the current listItems to H unless
        /// AndroidExtensions.V(gridAdapter) is true.
        /// </summary>
        void BindAdapter()
        {
            if (isClosing)
                return;

            if (gridAdapter == null)
            {
                gridAdapter = new XF<CMSListContent>(((BB)this).TDW, 2130903150, listItems, FindCellViews, BindCell);
                var adapter = Pelvedor.AndroidExtensions.NotDestroyed(gridView, x => x.Adapter = gridAdapter);
                return;
            }

            if (!isClosing)
            {
                if (!Pelvedor.AndroidExtensions.V(gridAdapter))
                    gridAdapter.H = listItems;
            }
        }

        /// <summary>
        /// Runs on a thread pool thread and calls VKW only when the source reports WKW. Exceptions
        /// go to MV.X instead of escaping, because an unhandled exception on a pool thread ends the
        /// process.
        /// </summary>
        void LoadMoreData(object state)
        {
            try
            {
                if (GH) return;
                if (isClosing) return;

                isLoadingMore = true;

                if (qv != null)
                {
                    if (qv is TLE r)
                        if (r.WKW)
                        {
                            r.VKW();
                        }
                }

                isLoadingMore = false;
            }
            catch (Exception e)
            {
                MV.X(e);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in a View's Tag. The IntPtr
        /// constructor lets the runtime wrap an existing Java instance.
        /// </summary>
        sealed class CellHolder : Java.Lang.Object
        {
            public DWImageView Image;
            public Guid Id;

            public CellHolder(IntPtr javaReference, JniHandleOwnership ownershipTransfer) : base(javaReference, ownershipTransfer) { }
            public CellHolder() { }
        }
    }

}
