/*
 * Drives a data list screen: it builds one or more presentation views (list, map, graph, cover
 * flow, JavaScript, pager) over one shared data container, shows one of them at a time in the data
 * container layout, and cycles through them with a toggle button. The first OnShow runs Setup,
 * which creates the views, the search bar, the header and footer and the header web service call,
 * and then starts the data load; later shows either reload stale data or only re-push the current
 * results. Every data change ends in NotifyAllViewsAsync, which hands the container's grouped
 * result to all views and, on the first push, can replace the screen with the detail of a single
 * item. Favourite and mail buttons are added to the action bar on show and removed on hide,
 * keeping their slots. Static helpers configure sorting, grouping and indexing of a container and
 * expose the filter and the data list to scripts.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor.Core;
using Pelvedor.Core.Base;
using Pelvedor.Core.Interfaces;
using Pelvedor.DataModel;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Scripting;
using Pelvedor.StaticResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AToast = Android.Widget.Toast;
using Boolean = System.Boolean;
using ChartControl = Pelvedor.Widgets.DataList.DLGraphControl;
using Color = Android.Graphics.Color;
using DataListView = Pelvedor.Environment.DataListView;
using DrawerLayout = Android.Support.V4.Widget.DrawerLayout;
using Exception = System.Exception;
using Int32 = System.Int32;
using String = System.String;
using View = Android.Views.View;
using Widget = Android.Widget;
using Pelvedor.Widgets;
using StringComparison = System.StringComparison;
using StringSplitOptions = System.StringSplitOptions;
using Pelvedor.Widgets.DataList;
using HttpStatusCode = System.Net.HttpStatusCode;
using WebException = System.Net.WebException;

namespace Pelvedor.Widgets
{
    /// <summary>
    /// activeViews holds every presentation view built from the configuration and activeView is the
    /// one on screen; all views are constructed over the same DataContainer, so switching views
    /// with the toggle button does not start a new data request.
    /// </summary>
    [WidgetAttribute("DataList")]
    [WidgetAttribute("Lijst")]
    [WidgetAttribute("Lijst", 1)]
    [PelvedorID("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
    internal class DLController : DataWidgetBase<CMSListContent>, IReplaceableApplicationItem, IBlockSiblingNavigation, ICustomTopImage, ISplitMaster
    {
        #region Fields

        /// <summary>
        /// Set by SetupInputSearch (a bar bound to a web service input parameter) or by
        /// SetupSearchBarInternal (an advanced bar that filters the loaded list); once it is
        /// non-null, SearchbarIsSetup is true and SetupSearchBar does nothing more.
        /// </summary>
        private DWSearchBar searchBar;
        private ImageButton btnToggleView;
        private View mailButton;

        /// <summary>
        /// Marks that the one-time Setup in OnShow has run; later shows only refresh or re-push
        /// data and do not rebuild the views.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Keeps WireEventHandlers and UnwireEventHandlers idempotent, so repeated show and hide
        /// cycles do not subscribe the same handler twice or remove one that was not added.
        /// </summary>
        private bool _wired;
        /// <summary>
        /// The view most recently placed into the data container with DisplayAt; comparing it to
        /// activeView lets OnShow and ToggleViewInternal skip DisplayAt when the view has not
        /// changed.
        /// </summary>
        private DLControl _displayedView;

        /// <summary>
        /// Computed by SetupFavoriteButtonInternal and read by AddActions; the active and inactive
        /// flags are set as opposites, so at most one favourite button is added.
        /// </summary>
        private bool _showFavActiveButton;
        private bool _showMailButton;
        private bool _showFavInactiveButton;
        /// <summary>
        /// Action bar slot a button occupied when RemoveActions last took it away, -1 until one is
        /// recorded; AddActions passes it back to AddButtonOfType so the button returns to the same
        /// place after a hide and show.
        /// </summary>
        private int _posFavoriteButton = -1;
        private int _posMailButton = -1;

        /// <summary>
        /// Keys into the item's configuration, read through this[...] on the controller and through
        /// the ApplicationItem indexer in the static setup helpers, so each key must match the name
        /// stored in the configuration.
        /// </summary>
        internal const string ColumnProperty = "Columns";
        internal const string ShowParentItemInHeaderProperty = "ShowParentItemInHeader";
        internal const string HeaderTemplateProperty = "HeaderTemplate";
        internal const string HeaderDataProviderIdProperty = "Header_DataProviderId";
        internal const string HeaderDataProviderTableIdProperty = "Header_DataProviderTableId";
        internal const string ItemTemplateProperty = "ItemTemplate";
        internal const string SortFieldsProperty = "SortFields";
        internal const string DistinctFieldProperty = "DistinctField";
        internal const string GroupAlphabeticallyProperty = "GroupAlphabetically";
        internal const string IndexFieldProperty = "IndexField";
        internal const string HeaderFieldProperty = "HeaderField";
        internal const string EmptyViewTextProperty = "EmptyText";
        internal const string DataTableIdProperty = "DataTableId";
        internal const string FilterExpressionProperty = "FilterExpression";
        internal const string SearchFieldsProperty = "SearchFields";
        internal const string SearchLookupFieldsProperty = "SearchLookupFields";
        internal const string ListViewEnabledProperty = "IsListViewEnabled";
        internal const string MapViewEnabledProperty = "IsMapViewEnabled";
        internal const string MapViewPinFieldProperty = "PinField";
        internal const string CoverFlowEnabledProperty = "IsCoverFlowViewEnabled";
        internal const string CoverFlowTitleFieldProperty = "Coverflow_TitleField";
        internal const string CoverFlowImageFieldProperty = "Coverflow_ImageField";
        internal const string DefaultViewProperty = "DefaultView";
        internal const string EnableFeaturedItemsProperty = "EnableFeaturedItems";
        internal const string FeaturedItemsTemplateProperty = "FeaturedItemsTemplate";
        internal const string FeaturedItemsFilterProperty = "FeaturedItemsFilter";
        internal const string SkipListWithOneItemProperty = "SkipListWithOneItem";
        internal const string TemplateLayoutProperty = "TemplateLayout";
        internal const string DetailTemplateProperty = "DetailTemplate";

        /// <summary>
        /// View currently shown; NotifyAllViewsAsync gives it new data before the other views, and
        /// GetNextView steps on from its index in activeViews.
        /// </summary>
        protected DLControl activeView;
        /// <summary>
        /// Cache behind the DataContainer property; the FindDataSource override also assigns it
        /// directly once a real container has been found.
        /// </summary>
        private DLDataContainer dataContainer;
        /// <summary>
        /// False until the first NotifyAllViewsAsync run; only that first run may take the one-item
        /// shortcut, and the flag is reset when no result existed yet so the shortcut is tried
        /// again.
        /// </summary>
        private bool didBindData;
        /// <summary>
        /// Copied into each list control when CreateListControl runs, so subclasses must assign
        /// these before Setup builds the views; later changes do not reach controls already
        /// created.
        /// </summary>
        protected Action<CMSListContent> deleteItemDelegate;
        protected Func<CMSListContent, bool> canDeleteItemDelegate;
        /// <summary>
        /// Filled by SetupSuitableViews in the order of Views; that order is the cycle the toggle
        /// button follows.
        /// </summary>
        private readonly List<DLControl> activeViews = new List<DLControl>();

        protected bool SearchbarIsSetup
        {
            get { return searchBar != null; }
        }

        internal override bool IsSharingEnabled
        {
            get { return false; }
        }

        #endregion

        #region Construction & Initialization

        /// <summary>
        /// Uses the data widget layout and the list page container; every view is later displayed
        /// into the dataContainer id inside this layout.
        /// </summary>
        public DLController() : base(Resource.Layout.DWDataWidget,
                                     Resource.Id.pageContainerList)
        {
        }

        /// <summary>
        /// Constructor the Android runtime calls to wrap an existing Java instance; it does no
        /// setup of its own.
        /// </summary>
        protected DLController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner)
            : base(ptr, owner)
        {
        }

        /// <summary>
        /// Configures the toggle button and leaves it hidden; UpdateToggleViewButton shows it later
        /// only when there are at least two views. An already destroyed view is ignored, and the
        /// base method is not called in that case either.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (view.IsDestroyed())
                return;

            this.btnToggleView = FindViewById<ImageButton>(Resource.Id.btnToggleView);

            if (!this.btnToggleView.IsDestroyed())
            {
                this.btnToggleView.Click += HandleToggleViewButtonClicked;
                this.btnToggleView.SetBackgroundDrawable(ImageHandler.GetResourceDrawable(Resource.Drawable.bg_default_nostroke));
                this.btnToggleView.SetPadding(2, 2, 2, 2);
                this.btnToggleView.SetScaleType(global::Android.Widget.ImageView.ScaleType.CenterInside);
                this.btnToggleView.Visibility = ViewStates.Gone;
            }

			base.OnViewCreated(view, savedInstanceState);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// On the first show this builds everything through Setup, places the active view and
        /// starts loading; on later shows it only refreshes. Handlers are wired before loading
        /// starts so the completion events that hide the activity indicator are not missed.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            WireEventHandlers();

            if (!_loaded)
            {
                _loaded = true;
                Setup();

                if (!activeViews.Any(v => v.GetType() == typeof(DLMapsControl)))
                    this.btnToggleView.SetMarginBottom(10);

                // _displayedView is still null on the first show, so the active view is placed
                // into the data container here.
                if (_displayedView != activeView)
                {
                    _displayedView = activeView;
                    activeView.DisplayAt(this, Resource.Id.dataContainer);
                }

                // The indicator is hidden by whichever completion or failure handler fires first;
                // the load is started without awaiting, so OnShow returns at once, and
                // ShouldForceDataUpdate decides whether cached data may be used.
                ShowActivityIndicator();
                AutoAssignDataSourceAsync<object>(null, ShouldForceDataUpdate()).ConfigureAwait(false);
            }
            else
            {
                // Data older than five minutes (see ShouldAutoUpdateData) is reloaded through the
                // container; otherwise the current results are pushed to the views again, so
                // changes made while hidden, such as favourites, show up.
                if (ShouldAutoUpdateData)
                    DataContainer.Update();
                else
                    NotifyAllViewsAsync();
            }

            // Buttons are added on every show because OnHide removes them.
            AddActions();
        }

        /// <summary>
        /// Reverses OnShow: buttons are removed first so their slots are recorded, then handlers
        /// are unwired so a hidden screen no longer reacts to data events.
        /// </summary>
        public override void OnHide()
        {
            RemoveActions();
            UnwireEventHandlers();
            HideActivityIndicator();
            base.OnHide();
        }

        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();
            HideActivityIndicator();
        }

        #region Action

        /// <summary>
        /// Adds the favourite and mail buttons. Existing ones are removed first, since
        /// SetupFavoriteButtonInternal may call this again while the screen is shown; the active
        /// favourite flag wins over the inactive one, and showing a favourite button removes the
        /// info button.
        /// </summary>
        void AddActions()
        {
            if (!IsShown || AMActionBar.IsDestroyed())
                return;

            // clean previous actions
            RemoveActions();

            if (_showFavActiveButton)
            {
                favoriteToggleButtonView = AMActionBar
                    .AddButtonOfType(DWButtonType.FavoriteActive, UpdateFavoriteStatus, 34, _posFavoriteButton)
                    .SetWidth(AndroidExtensions.Ios(34));

                favoriteToggleButtonView.Invalidate();

                AMActionBar.RemoveInfoButton();
            }
            else if (_showFavInactiveButton)
            {
                favoriteToggleButtonView = AMActionBar
                    .AddButtonOfType(DWButtonType.FavoriteInactive, UpdateFavoriteStatus, 34, _posFavoriteButton)
                    .SetWidth(AndroidExtensions.Ios(34));

                favoriteToggleButtonView.Invalidate();

                AMActionBar.RemoveInfoButton();
            }

            if (_showMailButton)
            {
				mailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, ShareFavoritesViaMail, 34, _posMailButton);
                mailButton.Invalidate();
            }
        }

        /// <summary>
        /// Restores the activity's info button and removes this screen's buttons, keeping their
        /// slots for the next AddActions; nothing happens when the screen is not shown or the
        /// action bar is gone.
        /// </summary>
        void RemoveActions()
        {
            if (!IsShown || AMActionBar.IsDestroyed())
                return;

            (Runtime.ApplicationInstance.CurrentActivity as BaseActionBarActivity)?.SetupAppInfoButton();

            // ispoistetaan napit AXP-5329
            if (favoriteToggleButtonView != null)
            {
                // Only one favourite type is present at a time, so the larger of the two removal
                // results is the slot that existed; for example results 2 and -1 give 2, while two
                // negative results keep the previous slot.
                _posFavoriteButton = Math.Max(
                      AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive),
                      AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)).DefaultIfNegative(_posFavoriteButton);

            }

            // Same slot rule for the mail button: a negative removal result keeps the previous
            // slot.
            if (mailButton != null)
                _posMailButton = AMActionBar.RemoveButtonOfType(DWButtonType.MailButton).DefaultIfNegative(_posMailButton);
        }

        #endregion

        /// <summary>
        /// Header and footer layouts receive the same script object as the controller, so their
        /// elements share the screen's script.
        /// </summary>
        protected override void InitScript()
        {
            base.InitScript();
            if (footerLayout != null)
            {
                footerLayout.Script = Script;
            }
            if (headerLayout != null)
            {
                headerLayout.Script = Script;
            }
        }

        /// <summary>
        /// Does nothing when favourites are disabled. The button shown reflects the container's
        /// current favourites-only filter and the mail button follows the CanSendMail setting; if
        /// the screen is already visible the buttons are rebuilt at once.
        /// </summary>
        protected override void SetupFavoriteButtonInternal()
        {
            if (!AllowFavorites)
            {
                return;
            }

            _showFavActiveButton = this.DataContainer.ShowOnlyFavorites;
            _showFavInactiveButton = !this.DataContainer.ShowOnlyFavorites;
            _showMailButton = this.CanSendMail;

            if (IsShown)
                AddActions();
        }

        /// <summary>
        /// Builds the mail body from the MailBody template with the favourite items and opens a
        /// mail intent with only the body filled in; the body is treated as HTML through
        /// Html.FromHtml.
        /// </summary>
        private void ShareFavoritesViaMail()
        {
            var body = GetFavoritesMail();
            StartActivity(IntentHelper.CreateMailIntent(String.Empty, String.Empty, Html.FromHtml(body), String.Empty));
        }

		void HandleToggleViewButtonClicked(object sender, EventArgs e)
		{
			ToggleView();
		}

        /// <summary>
        /// Tears down roughly in reverse of creation: data source events, the active view, all
        /// views, the search bar, header and footer, then the toggle and mail buttons, and finally
        /// the base class.
        /// </summary>
        public override void OnDestroyView()
        {
            UnwireDataSourceEvents<object>(null);

            if (activeView != null)
            {
                activeView.CleanUp();
                activeView.Is<View>(v => v.Destroy());
                if (!activeView.IsDisposed())
                    activeView.Dispose();
                activeView = null;
            }

            // activeView is also an element of activeViews and was cleaned up above; the
            // IsDisposed check keeps it from being disposed a second time, although CleanUp and
            // Destroy run on it again.
            if (activeViews != null)
            {
                for (int i = 0; i < activeViews.Count; i++)
                {
                    activeViews[i].CleanUp();
                    activeViews[i].Is<View>(v => v.Destroy());
                    if (!activeViews[i].IsDisposed())
                        activeViews[i].Dispose();
                }
            }

            if (searchBar != null)
            {
                // Search is unsubscribed before the bar is destroyed so a late update cannot reach
                // this controller.
                this.searchBar.Update -= Search;
                this.searchBar.Destroy();
                this.searchBar = null;
            }

            { var w = headerLayout; if (w != null) w.VisualRoot.Destroy(); }
            { var w = footerLayout; if (w != null) w.VisualRoot.Destroy(); }

            btnToggleView.NotDisposed(b => b.Click -= HandleToggleViewButtonClicked);
            btnToggleView.Destroy();
            btnToggleView = null;

            mailButton.Destroy();
            mailButton = null;
            base.OnDestroyView();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called once the advanced filter screen has been started; when it is a
        /// LookupFilterController, its close event is hooked so the list refreshes when it closes.
        /// </summary>
        private void OnFilterWidgetWired(WidgetBase widget)
        {
            (widget as LookupFilterController).NotNull(f => f.OnClose += OnFilterCloseHandler);
        }

        /// <summary>
        /// Unsubscribes itself first, so each opened filter screen triggers exactly one refresh; it
        /// then lets the advanced search bar react to the close and re-pushes the filtered results
        /// to all views.
        /// </summary>
        private void OnFilterCloseHandler(object sender, EventArgs e)
        {
            (sender as LookupFilterController).NotNull(f => f.OnClose -= OnFilterCloseHandler);
            this.searchBar.Is<DWAdvancedSearchBar>(s => s.OnCloseHandler());

            NotifyAllViewsAsync();
        }

        #endregion

        #region Search
        /// <summary>
        /// Places the bar into the search bar container and makes the container visible; a null bar
        /// leaves the container untouched.
        /// </summary>
        void SetSearchbar(DWSearchBar searchbar)
        {
            if (searchbar == null)
                return;

            this.searchBar = searchbar;
            this.searchBar.DefaultSearchText = SearchBarPlaceHolder;

			var container = this.rootview.FindViewById<FrameLayout>(Resource.Id.DWSearchBarContainer);

			container.AddView(this.searchBar);
			container.Visibility = ViewStates.Visible;
        }
        #endregion

        #region ViewsManaging
        /// <summary>
        /// Returns the icon for a view type, coloured with the given colour and a 45% alpha variant
        /// of it; it shows the view the toggle button will switch to next. JavaScript, Pager and
        /// any other type get null.
        /// </summary>
        Drawable GetImageForView(DataListView view, Color color)
        {
            switch (view)
            {
                case DataListView.List:
                    return ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.widget_roundList_centerItem_7f070083, color, color.FromAlpha(0.45f));
                case DataListView.Map:
                    return ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.widget_roundList_centerItem_7f070084, color, color.FromAlpha(0.45f));
                case DataListView.Graph:
                    return ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.grafik_pie_7f07007f, color, color.FromAlpha(0.45f));
                case DataListView.CoverFlow:
                    return ImageHandler.GetColoredIcon(ApplicationItem.Style, Resource.Drawable.BT_Rating_On_7f07007e, color, color.FromAlpha(0.45f));
                default:
                    return null;
            }
        }
        #endregion

        #region DataHandling

        /// <summary>
        /// Subscribes to the controller's data task events and the container's update events; every
        /// one of these handlers only hides the activity indicator. Reading DataContainer here may
        /// create the fallback container if no data source was found yet.
        /// </summary>
        protected void WireEventHandlers()
        {
            if (_wired)
                return;

            _wired = true;

            OnDataTaskFailed += DLController_OnDataTaskFailed;
            OnDataTaskCompleted += DLController_OnDataTaskCompleted;

            if (DataContainer != null)
            {
                DataContainer.UpdateCompleted += HandleDataSourceUpdateCompleted;
                DataContainer.UpdateFailed += HandleDataSourceUpdateFailed;
            }
        }

        /// <summary>
        /// Removes exactly the handlers WireEventHandlers added; the DataContainer getter returns
        /// the cached container, so the same instance is unsubscribed.
        /// </summary>
        protected void UnwireEventHandlers()
        {
            if (!_wired)
                return;

            _wired = false;

            OnDataTaskFailed -= DLController_OnDataTaskFailed;
            OnDataTaskCompleted -= DLController_OnDataTaskCompleted;

            if (DataContainer != null)
            {
                DataContainer.UpdateCompleted -= HandleDataSourceUpdateCompleted;
                DataContainer.UpdateFailed -= HandleDataSourceUpdateFailed;
            }
        }

        /// <summary>
        /// The four handlers below only end the loading indicator; data reaches the views through
        /// SetDataSource and the other callers of NotifyAllViewsAsync.
        /// </summary>
        private void DLController_OnDataTaskCompleted(object sender, EventArgs e)
        {
            HideActivityIndicator();
        }

        private void DLController_OnDataTaskFailed(object sender, EventArgs e)
        {
            HideActivityIndicator();
        }

        void HandleDataSourceUpdateFailed(object ex)
        {
            HideActivityIndicator();
        }

        void HandleDataSourceUpdateCompleted()
        {
            HideActivityIndicator();
        }

        #endregion

        #region Control Properties

        #region Settings
        /// <summary>
        /// Defaults to true when the setting is missing or empty, so the one-item shortcut in
        /// NotifyAllViewsAsync is on unless switched off.
        /// </summary>
        internal bool IsJustOneItemEnabled
        {
            get { return MitaDex.Global.DBBool(this[SkipListWithOneItemProperty].OrWhenNullOrEmpty("true")); }
            set { this[SkipListWithOneItemProperty] = value.ToString(); }
        }

        /// <summary>
        /// Search counts as enabled when the flag is set or any search or lookup search field is
        /// configured; the setter writes only the flag, so setting false still leaves search
        /// enabled while fields exist.
        /// </summary>
        internal bool IsSearchEnabled
        {
            get
            {
                return MitaDex.Global.DBBool(this["IsSearchable"])
                    || !string.IsNullOrWhiteSpace(SearchFields)
                    || !string.IsNullOrWhiteSpace(SearchLookupFields);
            }
            set { this["IsSearchable"] = value.ToString(); }
        }

        internal bool ShowParentItemInHeader
        {
            get { return MitaDex.Global.DBBool(this[ShowParentItemInHeaderProperty]); }
            set { this[ShowParentItemInHeaderProperty] = value.ToString(); }
        }

        /// <summary>
        /// Falls back to a localized default text when unset. The setter also pushes the text into
        /// the list and cover flow views that already exist, because they received their own copy
        /// when created.
        /// </summary>
        internal string EmptyViewText
        {
            get { return this[EmptyViewTextProperty].OrWhenNullOrEmpty(L.S["There seems to be no data"]); }
            set
            {
                this[EmptyViewTextProperty] = value;
                var listControl = FindDataListControlOfViewType(DataListView.List) as DLListControl;
                if (listControl != null)
                    listControl.EmptyViewText = value;
                var coverFlow = FindDataListControlOfViewType(DataListView.CoverFlow) as DLCoverFlow;
                if (coverFlow != null)
                    coverFlow.EmptyViewText = value;
            }
        }

        /// <summary>
        /// Hint shown in the search bar, with a localized default.
        /// </summary>
        internal string SearchBarPlaceHolder
        {
            get { return this["SearchHint"].OrWhenNullOrEmpty(L.S["Search..."]); }
        }

        internal string SearchFields
        {
            get { return this[SearchFieldsProperty]; }
        }

        internal string SearchLookupFields
        {
            get { return this[SearchLookupFieldsProperty]; }
        }

        internal string SortFields
        {
            get { return this[SortFieldsProperty]; }
        }

        internal bool CanSendMail
        {
            get { return MitaDex.Global.DBBool(this["CanSendMail"]); }
        }

        /// <summary>
        /// Looked up again on every access from the item's DataProviderId; null when no id is
        /// configured.
        /// </summary>
        internal AMWebservice WebService
        {
            get
            {
                var webserviceId = MitaDex.Global.DBGuidNull(ApplicationItem["DataProviderId"]);
                return webserviceId != null
                    ? AppData.MitaDex.DreamApp.GetWebserviceById((Guid)webserviceId)
                    : null;
            }
        }

        /// <summary>
        /// Resolved lazily: the data source from FindDataSource is used when it is a
        /// DLDataContainer, otherwise an empty container bound to this item is created and logged.
        /// Either result is cached, so the first access decides which container all views share.
        /// </summary>
        internal virtual DLDataContainer DataContainer
        {
            get
            {
                if (dataContainer == null)
                {
                    if (this.bjl == null)
                        this.bjl = this.FindDataSource<IDataSource>();
                    dataContainer = bjl as DLDataContainer;
                    if (dataContainer == null)
                    {
                        Log.Debug("using empty datacontainer. Should have been set earlier!");
                        dataContainer = new DLDataContainer() { ApplicationItem = this.ApplicationItem };
                    }
                }
                return dataContainer;
            }
        }

        /// <summary>
        /// The stored number is converted to the enum member with the same value;
        /// SetupSuitableViews compares it with each view's type and falls back to the first view
        /// when none matches.
        /// </summary>
        internal DataListView DefaultView
        {
            get
            {
                return (DataListView)Enum.ToObject(typeof(DataListView), MitaDex.Global.DBInt(this[DefaultViewProperty]));
            }
        }

        /// <summary>
        /// Cache for GetDataListViews, filled on first use and not reset, so later changes to the
        /// view settings are not picked up.
        /// </summary>
        private List<DataListView> views;

        internal List<DataListView> Views
        {
            get
            {
                return GetDataListViews();
            }
        }

        /// <summary>
        /// Reads which views to build in one of two formats. Per-view flags are checked in the
        /// order List, Map, Graph, CoverFlow, JavaScript and win when any is set; otherwise the
        /// Views setting holds enum numbers joined by "||", defaulting to "0". For example
        /// "1||0||1" parses to the values 1 and 0, the duplicate being dropped. Enum.Parse throws
        /// on entries that are neither numbers nor enum names.
        /// </summary>
        private List<DataListView> GetDataListViews()
        {
            if (views == null)
            {
                var views = new List<DataListView>()
                        .AddIf(MitaDex.Global.DBBool(this[ListViewEnabledProperty]), DataListView.List)
                        .AddIf(MitaDex.Global.DBBool(this[MapViewEnabledProperty]), DataListView.Map)
                        .AddIf(MitaDex.Global.DBBool(this["IsChartViewEnabled"]), DataListView.Graph)
                        .AddIf(MitaDex.Global.DBBool(this[CoverFlowEnabledProperty]), DataListView.CoverFlow)
                        .AddIf(MitaDex.Global.DBBool(this["JavaScript_IsEnabled"]), DataListView.JavaScript);

                // The local list shadows the field and is cached only when at least one flag was
                // set.
                if (views.Count > 0)
                {
                    this.views = views;
                    return this.views;
                }

                this.views = this["Views"].OrWhenNullOrEmpty("0")
                    .Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(viewTypeNumber => (DataListView)Enum.Parse(typeof(DataListView), viewTypeNumber))
                    .Distinct()
                    .ToList();
            }
            return this.views;
        }

        #endregion
        #endregion

        #region Subwidget Handling

        /// <summary>
        /// Default selection path handed to the views: no extra arguments and animated navigation.
        /// </summary>
        protected virtual void HandleItemSelected(CMSListContent selectedItem)
        {
            HandleItemSelected(selectedItem, null, true);
        }

        /// <summary>
        /// If the screen's script handles the SelectItem event, SelectedItem is set first so the
        /// script can read it; navigation to the child follows in either case, and the child is
        /// marked as not a sibling before it is shown.
        /// </summary>
        protected virtual void HandleItemSelected(CMSListContent selectedItem, ArgumentStore arguments, bool animated)
        {
            if (Script != null && Script.HasEvent("screen", "SelectItem"))
            {
                SelectedItem = selectedItem;
                Script.ExecuteEvent("screen", "SelectItem");
            }

            ApplicationItem subItem = CreateChildForContentItem(selectedItem, arguments);
            if (subItem != null)
            {
                subItem.SetSibling(false);
                ShowChild(subItem, animated);
            }
        }

        /// <summary>
        /// Builds the detail screen for an item. The controller type comes from the configured
        /// children: one child gives its own type, several give a tab header, none gives no detail.
        /// Arguments are copied onto the child, and the detail template and coordinate field
        /// settings are inherited from this item.
        /// </summary>
        protected virtual ApplicationItem CreateChildForContentItem(CMSListContent selectedItem, ArgumentStore arguments)
        {
            if (selectedItem == null)
            {
                Log.Info("No selecteditem");
                return null;
            }

            // KeyValue is set before any check below, so it changes even when no child is
            // returned.
            ApplicationItem.KeyValue = selectedItem.Name;
            // Client-only children are removed from the item itself, so they are gone for every
            // later call as well.
            ApplicationItem.Children.RemoveAll(c => c.IsClientOnly);

            Type viewType;
            switch (ApplicationItem.Children.Count)
            {
                case 0:
                    return null;
                case 1:
                    viewType = ApplicationItem.Children.First().ControllerType;
                    break;
                default:
                    viewType = typeof(TabMenuHeader);
                    break;
            }

            // Without a loaded list there is nothing to build the detail from.
            if (DataContainer.CMSList == null)
                return null;

            ApplicationItem subItem = DataManager.CreateCmsDetailView(this.ApplicationItem, DataContainer.CMSList, selectedItem, viewType);

            if (subItem == null)
                return null;

            // Caller arguments overwrite any argument with the same key on the child.
            if (arguments != null)
                foreach (var key in arguments)
                    subItem.Arguments[key.Key] = key.Value;

            // AXP-6336 - overerving template property for detail view
            if (subItem.ControllerType == typeof(DLDetailController) && string.IsNullOrWhiteSpace(subItem["template"]))
                subItem["template"] = ApplicationItem.FindFirst(DetailTemplateProperty, this.ApplicationItem);

            // A DLDetailController child without its own template gets the DetailTemplate found
            // from this item; the latitude and longitude field names are added only when the child
            // does not define them yet.
            subItem.AddPropertyIfNotAlreadyPresent("LatitudeField", this.ApplicationItem["LatitudeField"], true);
            subItem.AddPropertyIfNotAlreadyPresent("LongitudeField", this.ApplicationItem["LongitudeField"], true);

            return subItem;
        }

        #endregion

        #region Web Service Hooks
        /// <summary>
        /// Runs once on the first show. TemplateLayout, when set, is copied into ItemTemplate
        /// before the views are built; views are created before the header and footer, so list
        /// controls start without them and InitHeaderFooter attaches them afterwards. The header
        /// web service runs in the background without being awaited.
        /// </summary>
        protected virtual void Setup()
        {
            this[TemplateLayoutProperty].IfNotNullEmpty(template => this[ItemTemplateProperty] = template);

            SetupSuitableViews();
            SetupSearchBar();
            EnsureHeaderFooterLoaded();
            SetupHeaderWebServiceAsync();
            // Records that the container has started at least one update; ShouldAutoUpdateData
            // needs this before it treats data as stale.
            OnDataSourceDidStartUpdating += (sender, e) => dataSourceDidInitialUpdate = true;

            // Selection and pull-to-refresh are wired on every view after all have been created;
            // pull-to-refresh goes straight to the container.
            foreach (var view in activeViews)
            {
                view.ItemSelected = HandleItemSelected;
                view.PullToRefreshHandler = () => DataContainer.Update();
            }
        }

        /// <summary>
        /// Starts a container update on a pool thread and blocks that thread until the container
        /// reports completion or failure, or 30 seconds pass; the task finishes either way, so its
        /// completion does not mean success. Each handler removes itself when it fires.
        /// </summary>
        protected virtual Task UpdateDataAsync()
        {
            return Task.Run(() =>
            {
                var waitHandle = new ManualResetEvent(false);
                DataSourceUpdateCompletedEventHandler updateCompletedHandler = null;
                updateCompletedHandler = () =>
                {
                    DataContainer.UpdateCompleted -= updateCompletedHandler;
                    waitHandle.Set();
                };

                DataSourceUpdateFailedEventHandler updateFailedHandler = null;
                updateFailedHandler = ex =>
                {
                    DataContainer.UpdateFailed -= updateFailedHandler;
                    waitHandle.Set();
                };

                DataContainer.UpdateCompleted += updateCompletedHandler;
                DataContainer.UpdateFailed += updateFailedHandler;

                DataContainer.Update();
                waitHandle.WaitOne(TimeSpan.FromSeconds(30));
            });
        }

        /// <summary>
        /// On a pool thread, finds the header's web service by Header_DataProviderId, subscribes to
        /// its success, executes it and at once applies whatever result it already holds; the
        /// success handler applies the newer result later. Any exception is only logged.
        /// </summary>
        protected virtual Task SetupHeaderWebServiceAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    var headerWebServiceId = MitaDex.Global.DBGuidNull(this[HeaderDataProviderIdProperty]);
                    if (headerWebServiceId != null)
                    {
                        var headerWebService = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceById((Guid)headerWebServiceId);
                        if (headerWebService != null)
                        {
                            headerWebService.OnSuccess += HandleHeaderWebServiceUpdateComplete;
                            headerWebService.Execute(true);
                            UpdateHeaderFromWebService(headerWebService);
                        }
                    }
                }
                catch(Exception ex)
                {
                    Log.Debug(ex);
                }
            });
        }

        /// <summary>
        /// Unsubscribes itself, so the header is updated from success only once per call of
        /// SetupHeaderWebServiceAsync.
        /// </summary>
        protected virtual void HandleHeaderWebServiceUpdateComplete(object sender, AMWebserviceOnSuccessEventArgs e)
        {
            var ws = sender as AMWebservice;
            if (ws != null)
            {
                ws.OnSuccess -= HandleHeaderWebServiceUpdateComplete;
                UpdateHeaderFromWebService(ws);
            }
        }

        /// <summary>
        /// Picks from the web service result the table named by the string form of
        /// Header_DataProviderTableId and binds its first row to the header on the UI thread; a
        /// missing service, result, table id, header or table leaves the header unchanged.
        /// </summary>
        protected virtual void UpdateHeaderFromWebService(AMWebservice headerWebService)
        {
            if (headerWebService == null) { return; }
            var resultWrapper = headerWebService.Result;
            if (resultWrapper == null) { return; }
            var headerDataProviderTableId = MitaDex.Global.DBGuidNull(this[HeaderDataProviderTableIdProperty]);

            if (headerDataProviderTableId != null && headerLayout != null)
            {
                CMSList resultList = resultWrapper.GetProperty(headerDataProviderTableId.ToString()) as CMSList;

                if (resultList != null)
                {
                    UIManager.Execute(() => headerLayout.DataBind(resultList.First, false));
                }
            }
        }

        #endregion
        #region Data Views
        /// <summary>
        /// Returns the first view of the given type; when a type was created more than once, the
        /// others are not found here.
        /// </summary>
        internal DLControl FindDataListControlOfViewType(DataListView viewType)
        {
            return activeViews.FirstOrDefault(view => view.ViewType == viewType);
        }

        bool dataSourceDidInitialUpdate;

        /// <summary>
        /// True only when a web service is configured, the container has started an update before,
        /// its data age is known and more than five minutes old, and no request for that service is
        /// pending. For example data from 10:00 checked at 10:06 gives 10:05 &lt; 10:06, so it
        /// reloads; at 10:04 it does not. It reads the cached field, so it never creates a
        /// container.
        /// </summary>
        protected bool ShouldAutoUpdateData
        {
            get
            {
                var webService = WebService;
                if (webService != null)
                {
                    if (this.dataSourceDidInitialUpdate && dataContainer != null && dataContainer.DataAge != DateTime.MinValue)
                    {
                        if (dataContainer.DataAge.AddMinutes(5) < DateTime.Now)
                        {
                            return !AppData.Services.IExternalCMSDataService.IsWebServiceRequestPending(webService);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Builds header and footer once and returns true when either exists, false when neither is
        /// configured. Without a HeaderTemplate and with ShowParentItemInHeader set, the nearest
        /// DLController ancestor's ItemTemplate is wrapped in a vertical container with a
        /// one-pixel-high image below it and used as the header.
        /// </summary>
        protected virtual bool EnsureHeaderFooterLoaded()
        {
            if (headerLayout != null || footerLayout != null)
            {
                return true;
            }

            var headerDefinition = this[HeaderTemplateProperty];

            if (string.IsNullOrEmpty(headerDefinition) && ShowParentItemInHeader)
            {
                var parentInstance = DataManager.FindParentOfControllerType(this.ApplicationItem, typeof(DLController), false);
                if (parentInstance != null)
                {
                    var parentHeaderdef = $"<container direction=\"V\">{parentInstance[ItemTemplateProperty]}<image height=\"1\" backgroundColor=\"#66888888\" /></container>";
                    headerDefinition = parentHeaderdef;
                }
            }

            // An empty definition yields no layout.
            var headerDef = string.IsNullOrEmpty(headerDefinition) ? null : LayoutTemplate.LoadDefinition(headerDefinition);

            var footerDefinition = this["FooterTemplate"];
            var footerDef = string.IsNullOrEmpty(footerDefinition) ? null : LayoutTemplate.LoadDefinition(footerDefinition);

            if (headerDef != null || footerDef != null)
            {
                InitHeaderFooter(headerDef, footerDef);
                // Header and footer are bound to the same current item.
                var currentCMSListContentItem = ActiveCMSListContentItem;

                if (headerLayout != null)
                {
                    headerLayout.DataBind(currentCMSListContentItem);
                }

                if (footerLayout != null)
                {
                    footerLayout.DataBind(currentCMSListContentItem);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates one view per entry of Views. Calendar, Distance and unknown types become list
        /// controls, so several list controls can exist; the active view is the one matching
        /// DefaultView, otherwise the first one created.
        /// </summary>
        private void SetupSuitableViews()
        {
            // With no configured view, a single list view is created and made active.
            if (Views.Count == 0)
            {
                CreateListControl();

                activeView = activeViews.FirstOrDefault(view => view.ViewType == DataListView.List);
                UpdateToggleViewButton();
                return;
            }

            foreach (var view in Views)
            {
                switch (view)
                {
                    case DataListView.List:
                        CreateListControl();
                        break;
                    case DataListView.Map:
                        CreateMapsControl();
                        break;
                    case DataListView.Calendar:
                        CreateListControl();
                        break;
                    case DataListView.Graph:
                        CreateGraphControl();
                        break;
                    case DataListView.Distance:
                        CreateListControl();
                        break;
                    case DataListView.CoverFlow:
                        CreateCoverFlowControl();
                        break;
                    case DataListView.JavaScript:
                        CreateJavaScriptControl();
                        break;
                    case DataListView.Pager:
                        CreatePagerControl();
                        break;
                    default:
                        CreateListControl();
                        break;
                }
            }

            activeView = activeViews.FirstOrDefault(view => view.ViewType == DefaultView) ?? activeViews.FirstOrDefault();

            UpdateToggleViewButton();
        }

        /// <summary>
        /// Finds a web service by id in the current application; Guid.Empty gives null, and so does
        /// a missing current application, which is logged.
        /// </summary>
        AMWebservice FindWebservice(Guid webserviceId)
        {
            if (object.Equals(Guid.Empty, webserviceId))
                return null;

            var application = ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication;
            if (application != null)
            {
                return application.Webservices.FirstOrDefault(ws => ws.Id == webserviceId);
            }
            else
            {
                Log.Info("Search webservice {0} without current app", webserviceId);
                return null;
            }
        }

        /// <summary>
        /// Chooses the kind of search, stopping at the first that applies: web service inputs
        /// marked searchable give an input search bar; otherwise, with search disabled or no search
        /// fields, there is none; search fields prefixed with aminput_ that match web service
        /// inputs give an input search bar; anything else gives the advanced bar over the loaded
        /// list. It runs after every data push, so it returns early once a bar exists.
        /// </summary>
        protected virtual void SetupSearchBar()
        {
            if (this.SearchbarIsSetup)
                return;

            var ws = FindWebservice(MitaDex.Global.DBGuid(this["DataProviderId"]));
            if (ws != null)
            {
                /** input fields **/
                var inputFields = ws.InputParameters.Where(i => i.IsSearchable).ToList();
                if (inputFields.Count > 0)
                {
                    SetupInputSearch(ws, inputFields);
                    return;
                }
            }

            /** search **/
            if (!IsSearchEnabled || (string.IsNullOrEmpty(SearchFields) && string.IsNullOrEmpty(SearchLookupFields)))
            {
                return;
            }

            /** input fields from search **/

            var usedSearchFields = SearchFields.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

            // Field names are trimmed and the aminput_ prefix length is cut off before matching
            // inputs case-insensitively; for example "aminput_City || Name" gives the names City
            // and Name, and a web service input called city would be chosen.
            if (usedSearchFields.Any(field => field.Trim().StartsWith("aminput_", StringComparison.OrdinalIgnoreCase)) && ws != null)
            {
                var liveSearchParametersNames = usedSearchFields.Select(field => field.Trim())
                    .Select(field => field.IndexOf("aminput_", StringComparison.OrdinalIgnoreCase) < 0
                           ? field
                           : field.Substring("aminput_".Length)).ToList();

                var searchParams = ws.InputParameters.Where(param => liveSearchParametersNames.Contains(param.Name, StringComparer.OrdinalIgnoreCase)).ToList();
                if (searchParams != null && searchParams.Count > 0)
                {
                    SetupInputSearch(ws, searchParams);
                    return;
                }
            }

            /** search bar **/
            SetupSearchBarInternal();
        }


        #region Logic
        /// <summary>
        /// Flips the favourites-only filter, updates the favourite button and re-pushes the
        /// results; the push runs even when there is no container.
        /// </summary>
        protected override void UpdateFavoriteStatus()
        {
            if (DataContainer != null)
            {
                DataContainer.ShowOnlyFavorites = !DataContainer.ShowOnlyFavorites;
                UpdateFavoriteButton();
            }

            NotifyAllViewsAsync();
        }

		#endregion

		/// <summary>
		/// Configures the found container from this item before caching it: sorting, then header
		/// grouping, then indexing. Because SetupIndexing runs last, whenever indexing applies its
		/// grouping replaces the header grouping; with HeaderField set and GroupAlphabetically on
		/// by default, groups become values from DLListControl.GetIndexerValueForHeader rather than
		/// the raw header value.
		/// </summary>
		protected override TDataSource FindDataSource<TDataSource>()
		{
			var dataSource = base.FindDataSource<TDataSource>();
            if (dataSource is DLDataContainer container)
            {
				container.ApplicationItem = this.ApplicationItem;

				//sorting
				SetupSorting(container, this.ApplicationItem);

				//Headers
				SetupHeaders(container, this.ApplicationItem);

				SetupIndexing(container, this.ApplicationItem);

                dataContainer = container;
            }
            return dataSource;
		}

        /// <summary>
        /// Returns the view after the active one, wrapping around, or the active view itself when
        /// it is the only one; null when there is no active view or no views. For example with
        /// three views and the active one at index 2, index 0 comes next.
        /// </summary>
        DLControl GetNextView()
        {
            if (activeView == null || activeViews.Count < 1)
            {
                Log.Trace("No views available or none are active.");
                return null;
            }

            if (activeViews.Count == 1)
            {
                return activeView;
            }

            var currentIdx = activeViews.IndexOf(activeView);
            if (currentIdx < activeViews.Count - 1)
            {
                return activeViews[currentIdx + 1];
            }
            return activeViews[0];
        }

        void HandleDataUpdateCompleted()
        {
            NotifyAllViewsAsync();
        }

        /// <summary>
        /// Set when a push is queued and cleared as soon as it starts running, so calls made while
        /// a push is waiting to start are dropped and return null instead of a task.
        /// </summary>
        bool notifyPending;

        /// <summary>
        /// Central refresh: on a pool thread it takes the container's grouped result, possibly
        /// replaces this screen with the single item's detail, gives the result to the active view
        /// and then to every other view, and finally schedules SetupSearchBar on the UI thread,
        /// where an advanced bar can now be built because the list is loaded.
        /// </summary>
        protected Task NotifyAllViewsAsync()
        {
            if (notifyPending)
                return null;

            notifyPending = true;
            var notifyTask = Task.Run(() =>
                                      {
                                          try
                                          {
                                              notifyPending = false;

                                              bool firstTime = false;
                                              if (!didBindData)
                                              {
                                                  didBindData = true;
                                                  firstTime = true;
                                              }

				                            var result = DataContainer.GetResult();

				                            //if there is only one item in the datalist, we want to replace the datalist controller
				                            //with the detail controller. We do this when IsJustOneItemEnabled has been enabled
				                            if (firstTime && !DataContainer.ShowOnlyFavorites && IsJustOneItemEnabled)
                                            {
                                                // The shortcut needs a real child to navigate to;
                                                // client-only children do not count.
                                                if (ApplicationItem.Children.Where(child => !child.IsClientOnly).Count() > 0)
                                                {
                                                    // Groups are flattened before counting, so one item
                                                    // in total qualifies however it is grouped;
                                                    // returning skips feeding the views because this
                                                    // screen is being replaced. With no result yet,
                                                    // didBindData is reset so the next push tries again.
                                                    if (result is { } r)
                                                    {
                                                        //IGrouping, if a custom grouping field has been assigned, will hold all items
                                                        var list = r.SelectMany(group => group.ToList()).ToList();
                                                        if (list.Count == 1)
                                                        {
                                                            HandleJustOneItem(list.First());
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //it turns out that there is no result yet, so we need to wait for the next notify
                                                        didBindData = false;
                                                    }
                                                }
                                            }

                                              // The active view gets data first; an exception from
                                              // it reaches the outer catch and skips the other
                                              // views and the search bar step, while each other
                                              // view is isolated by its own try.
                                              var currentView = activeView;
                                              if (currentView != null)
                                                 activeView.NotifyDataChanged(result);

                                              foreach (var view in activeViews)
                                              {
                                                  if (view != currentView)
                                                  {
                                                      try
                                                      {
                                                          view.NotifyDataChanged(result);
                                                      }
                                                      catch (Exception ex)
                                                      {
                                                          Log.Error(ex);
                                                      }
                                                  }
                                              }

                                              UIManager.Execute(SetupSearchBar, this);
                                          }
                                          catch (Exception ex)
                                          {
                                              Log.Warning(ex);
                                          }
                                      });
            notifyTask.ConfigureAwait(false);

            return notifyTask;
        }

        /// <summary>
        /// Decides whether the first load must bypass cached data. In order: a web service with
        /// caching disabled forces it; an update interval above five seconds that has passed since
        /// the last successful call forces it, e.g. a 60 s interval with the last success 90 s ago;
        /// a service with bound input parameters forces it unless running in a live view session,
        /// but only when no parent item uses the same DataProviderId, compared case-insensitively.
        /// Otherwise cached data is used.
        /// </summary>
        protected virtual bool ShouldForceDataUpdate()
        {
            var ws = WebService;
            // If ws has disable caching it should force update no matter what (spec of webservice)
            if (ws != null && ws.DisableCaching)
            {
                return true;
            }

            if (ws != null)
            {
                // By default items are fetched from cache. However, when the WebService has a upate interval set and that interval exceeded
                // force the update.
                if (ws.UpdateInterval != null && ws.UpdateInterval.Value.TotalSeconds > 5)
                {
                    var lastCallSuccessFull = DateTime.Now - AppData.Services.IExternalCMSDataService.GetLastSuccessfulUpdateDateTime(ws);
                    if (lastCallSuccessFull.TotalSeconds > ws.UpdateInterval.Value.TotalSeconds)
                    {
                        return true;
                    }
                }
            }

            // When no parental controller exists with the same dataprovider force update
            if (!ApplicationItem.AnyInParentItems(parent => string.Equals(this["DataProviderId"], parent["DataProviderId"], StringComparison.OrdinalIgnoreCase)))
            {
                if (ws != null && ws.InputParameters.Any(parameter => parameter.IsParameterBound))
                {
                    // Webservice has parameters and will get bound at this point, those parameters may not be available when application is started
                    // Cannot cache because parameters need to be bound
                    return !AppData.InLiveviewSession; // AXP-401 Do not cache WS calls if running in liveview 
                }
            }

            return false;
        }

        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
        }

        /// <summary>
        /// Logs the failure and still pushes whatever results the container holds, so the views
        /// receive the current result.
        /// </summary>
        void HandleDataUpdateFailed(object ex)
        {
            var exception = ex as Exception;
            if (exception != null)
            {
                Log.Debug(exception);
            }
            NotifyAllViewsAsync();
        }

        /// <summary>
        /// The search text is not used here; the filtering is done by the container's search filter
        /// set up in SetupSearchBarInternal, so a push is enough.
        /// </summary>
        void Search(string searchString)
        {
            NotifyAllViewsAsync();
        }

        void FilterUpdate()
        {
            NotifyAllViewsAsync();
        }

        /// <summary>
        /// Results set through the base class are pushed to all views right away.
        /// </summary>
        protected override void SetDataSource(ICollection<CMSListContent> data)
        {
            base.SetDataSource(data);
            NotifyAllViewsAsync();
        }

        /// <summary>
        /// Moves to the next view, displays it, and updates the toggle icon to the view after that.
        /// For example with List, Map and Graph and List active, Map is shown and the button shows
        /// the Graph icon; with two views the icon always shows the other one.
        /// </summary>
        protected void ToggleView()
        {
            var nextView = GetNextView();
            if (nextView == null) { return; }

            var previousView = activeView;
            activeView = nextView;

            ToggleViewInternal(previousView);

            nextView = GetNextView();
            if (nextView != null)
                UpdateToggleViewButton(true, nextView.ViewType);
        }

        /// <summary>
        /// The button is visible only with two or more views and then shows the next view's icon;
        /// otherwise it is hidden.
        /// </summary>
        private void UpdateToggleViewButton()
        {
            if (activeViews.Count > 1)
            {
                var nextView = GetNextView();
                if (!nextView.IsDisposed())
                {
                    UpdateToggleViewButton(true, nextView.ViewType);
                    return;
                }
            }

            UpdateToggleViewButton(false, DataListView.List);
        }

        /// <summary>
        /// Expands the MailBody template: each block between {am:repeaterstart} and
        /// {am:repeaterend} is repeated once per favourite item of the loaded list and rendered
        /// with TextTemplate; the lazy match keeps several blocks apart and can span lines. Without
        /// a loaded list a block becomes empty. Newlines are stripped from the result, so line
        /// breaks in the mail must come from HTML tags.
        /// </summary>
        protected string GetFavoritesMail()
        {
            var mail = Regex.Replace(this["MailBody"], @"\{am:repeaterstart\}(?<repeater>[\s\S]+?)\{am:repeaterend\}", match =>
            {
                if (DataContainer == null || DataContainer.CMSList == null)
                    return string.Empty;

                var template = new TextTemplate(match.Groups["repeater"].Value);
                var builder = new StringBuilder();
                foreach (CMSListContent item in DataContainer.CMSList.Where(item => item.IsFavorite))
                    builder.Append(template.BuildText(item));

                return builder.ToString();
            }) ?? string.Empty;

            return mail.Replace("\n", "");
        }
        #endregion
        #region DataLists
        /// <summary>
        /// Each Create method appends one view over the shared container with RetainInstance set,
        /// so the fragment instance is kept across configuration changes.
        /// </summary>
        private void CreateMapsControl()
        {
            activeViews.Add(new DLMapsControl(DataContainer)
            {
                RetainInstance = true
            });
        }

        /// <summary>
        /// The list control gets header and footer as they are at this moment (still null during
        /// Setup; InitHeaderFooter sets them later), the captured header image as top image, the
        /// delete delegates, and an indexer when the indexer setting or an index or header field is
        /// set.
        /// </summary>
        private void CreateListControl()
        {
            var listControl = new DLListControl(DataContainer, headerLayout, footerLayout)
            {
                TemplatePropertyName = ItemTemplateProperty
            };

            listControl.EmptyViewText = this.EmptyViewText;
            listControl.RetainInstance = true;
            listControl.TopImage = CaptureHeaderView();
            listControl.DeleteItemDelegate = deleteItemDelegate;
            listControl.CanDeleteItemDelegate = canDeleteItemDelegate;
            listControl.IsIndexerEnabled = MitaDex.Global.DBBool(this["IsIndexerEnabled", "ShowIndexer"])
                                                          || !string.IsNullOrWhiteSpace(this[IndexFieldProperty])
                                                          || !string.IsNullOrWhiteSpace(this[HeaderFieldProperty]);

            activeViews.Add(listControl);
        }

        private void CreateGraphControl()
        {
            activeViews.Add(new DLGraphControl(DataContainer)
            {
                RetainInstance = true
            });
        }

        /// <summary>
        /// The cover flow also receives the empty text, matching what the EmptyViewText setter
        /// updates later.
        /// </summary>
        private void CreateCoverFlowControl()
        {
            activeViews.Add(new DLCoverFlow(DataContainer)
            {
                RetainInstance = true,
                EmptyViewText = this.EmptyViewText
            });
        }

        private void CreateJavaScriptControl()
        {
            activeViews.Add(new DLJavaScriptControl(DataContainer)
            {
                RetainInstance = true
            });
        }

        /// <summary>
        /// The pager reads its item template from the same ItemTemplate key as the list.
        /// </summary>
        private void CreatePagerControl()
        {
            activeViews.Add(new DLPagerControl(DataContainer)
            {
                RetainInstance = true,
                TemplatePropertyName = ItemTemplateProperty,
            });
        }
        #endregion
        #region Header and Footer
        /// <summary>
        /// Built once by InitHeaderFooter from the header and footer templates and null when not
        /// configured; the footer also joins the script scope in CreateScriptScope.
        /// </summary>
        protected LayoutTemplate headerLayout;
        protected LayoutTemplate footerLayout;

        /// <summary>
        /// Builds the layouts and attaches them to the first list control only; other view types do
        /// not show them.
        /// </summary>
        private void InitHeaderFooter(LayoutDefinition headerDef, LayoutDefinition footerDef)
        {
            if (headerDef != null)
            {
                headerLayout = LayoutManager.BuildView(headerDef, this.Context, null, this.Theme, this);
                if (FindDataListControlOfViewType(DataListView.List) is DLListControl listControl)
                {
                    listControl.HeaderLayout = headerLayout;
                }
            }

            if (footerDef != null)
            {
                footerLayout = LayoutManager.BuildView(footerDef, this.Context, null, this.Theme, this);
                if (FindDataListControlOfViewType(DataListView.List) is DLListControl listControl)
                {
                    listControl.FooterLayout = footerLayout;
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces this screen with the detail of the single item: the child is built and
        /// pre-initialized, takes over this screen's top content margin, and
        /// OnReplaceApplicationItem is raised for the swap. If dispatching throws, the results are
        /// pushed to the views instead; didBindData is already true then, so the shortcut is not
        /// tried again.
        /// </summary>
        private void HandleJustOneItem(CMSListContent item)
            {
                try
                {
                    ApplicationItem subItem = CreateChildForContentItem(item, null);
                    if (subItem != null)
                    {
                        subItem = UIManager.PreInitializeWidget(subItem);
                        subItem.Style.ContentTopMargin = this.ApplicationItem.Style.ContentTopMargin;
                    try
                    {
                        this.OnReplaceApplicationItem.Dispatch(this, () => new ApplicationItemChangedEventArgs(this.ApplicationItem, subItem));
                    }
                    catch
                    {
                        NotifyAllViewsAsync();
                    }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }

            /// <summary>
            /// Needs loaded data and no existing bar; when called too early it returns, and the
            /// next data push calls SetupSearchBar again. The bar is built on the UI thread, and
            /// its search filter is created from the full loaded list and the search and lookup
            /// fields split on "||".
            /// </summary>
            void SetupSearchBarInternal()
            {
                if ((DataContainer.CMSList == null) || (this.searchBar != null))
                {
                    Log.Debug("Cannot create the searchbar as there is no data yet.");
                    return;
                }

                UIManager.Execute(() =>
                {
				try
				{
						// The controller may already be disposed by the time the queued action
						// runs.
						if (this.IsDisposed())
							return;

					UpdateToggleViewButton();

					var dataWidgetSearchBar = new DWAdvancedSearchBar(Context, ApplicationItem.Style);
					// Starting the advanced filter opens another screen; OnFilterWidgetWired hooks
					// its close so the list refreshes afterwards.
					dataWidgetSearchBar.OnStartAdvancedFilter += item => UIManager.StartActivity(item, OnFilterWidgetWired);
					dataWidgetSearchBar.Update +=Search;
                    dataContainer.SearchFilter = dataWidgetSearchBar.CreateSearchFilter(dataContainer.CMSList, SearchFields.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries), SearchLookupFields.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries));

				SetSearchbar(dataWidgetSearchBar);
				}
				catch (Exception ex)
				{
						ex.Debug();
				}
            });
        }

        /// <summary>
        /// Only the first parameter is bound: the bar starts with its current value or else its
        /// default, and pressing search executes the web service again.
        /// </summary>
        void SetupInputSearch(AMWebservice webservice, System.Collections.Generic.List<WSInputParameter> searchParams)
        {
            if (searchParams.Count > 0)
            {
                searchBar = new DWSearchBar(Context, ApplicationItem.Style);
                searchBar.SetInputText = MitaDex.Global.DBString(searchParams.FirstOrDefault().Value ?? searchParams.FirstOrDefault().DefaultValue);
                searchBar.InputView.ParameterBinding = searchParams.FirstOrDefault();
                searchBar.HitSearch += () => webservice.Execute();
            }

            SetSearchbar(searchBar);
        }

        /// <summary>
        /// Places the new active view into the data container unless it is already shown or the
        /// controller is disposed.
        /// </summary>
        void ToggleViewInternal(DLControl previousView)
        {
            if (this._displayedView != activeView && !this.IsDisposed())
            {
                _displayedView = activeView;
                activeView.DisplayAt(this, Resource.Id.dataContainer);
            }
        }

        /// <summary>
        /// Shows the next view's icon in 80% opaque black; an icon that reports IsDisposed leaves
        /// the previous image in place.
        /// </summary>
        void UpdateToggleViewButton(bool isVisible, DataListView nextView)
        {
            if (this.btnToggleView.IsDestroyed())
                return;

			if (isVisible)
			{
				var img = GetImageForView(nextView, Color.Black.FromAlpha(0.8f));
				if (!img.IsDisposed())
					this.btnToggleView.SetImageDrawable(img);
				this.btnToggleView.Visibility = ViewStates.Visible;
			}
			else
			{
				this.btnToggleView.Visibility = ViewStates.Gone;
			}
        }

		/// <summary>
		/// Theme changes are forwarded to every view, shown or not.
		/// </summary>
		public override void ApplyTheme()
		{
			base.ApplyTheme();

			foreach (var view in activeViews)
			{
				view.ApplyTheme();
			}
		}

        #region IBlockSiblingNavigation

        /// <summary>
        /// True when at least one view can act as split master and the item has at least one child
        /// to show beside it.
        /// </summary>
        public bool CanBeMaster
        {
            get
            {
                if (activeViews != null)
                {
                    if (activeViews.Any(v => (v is ISplitMaster) && (v as ISplitMaster).CanBeMaster))
                    {
                        return this.ApplicationItem.Children.Count > 0;
                    }
                }
                return false;
            }
        }

        bool masterMode;
        /// <summary>
        /// The mode is forwarded to every existing view that implements ISplitMaster; views created
        /// later do not receive it.
        /// </summary>
        public bool IsMaster
        {
            get
            {
                return masterMode;
            }
            set
            {
                masterMode = value;
                // pass to views
                foreach (var v in activeViews)
                {
                    if (v is ISplitMaster)
                    {
                        (v as ISplitMaster).IsMaster = value;
                    }
                } 
            }
        }
        /// <summary>
        /// Raised by HandleJustOneItem with this item and the detail item that should take its
        /// place.
        /// </summary>
        public event EventHandler<ApplicationItemChangedEventArgs> OnReplaceApplicationItem;

        #endregion

        /// <summary>
        /// Groups items by the HeaderField value: null or empty values fall into a localized
        /// "Other" group and names are HTML-decoded, e.g. "A&amp;amp;B" becomes "A&amp;B". Without
        /// HeaderField the container's grouping is left unchanged.
        /// </summary>
        internal static void SetupHeaders(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
            Arg.NotNull("dataContainer", dataContainer);
            Arg.NotNull("applicationItem", applicationItem);

            var headerField = applicationItem[HeaderFieldProperty];
            if (string.IsNullOrEmpty(headerField))
                return;

            dataContainer.GroupByExpression = item => {
                var value = MitaDex.Global.DBString(item.GetValue(headerField)) ?? L.S["Other"];
                if (String.IsNullOrEmpty(value))
                    value = L.S["Other"];
                return value.HtmlDecode();
            };
        }

        /// <summary>
        /// DistinctField is always copied, even when indexing is off. Indexing applies when
        /// ShowIndexer, HeaderField or IndexField is set, and the index field is IndexField or else
        /// HeaderField; list values group under an empty key, and with GroupAlphabetically (default
        /// true) the value is mapped through DLListControl.GetIndexerValueForHeader.
        /// </summary>
        internal static void SetupIndexing(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
            Arg.NotNull("dataContainer", dataContainer);
            Arg.NotNull("applicationItem", applicationItem);

            dataContainer.DistinctField = applicationItem[DLController.DistinctFieldProperty];

            if (!MitaDex.Global.DBBool(applicationItem["ShowIndexer"]) && string.IsNullOrEmpty(applicationItem[HeaderFieldProperty]) && string.IsNullOrEmpty(applicationItem[IndexFieldProperty]))
                return;

            var indexField = applicationItem[IndexFieldProperty].OrWhenNullOrEmpty(applicationItem[HeaderFieldProperty]);
            if (string.IsNullOrEmpty(indexField))
            {
                Log.Debug("Indexing is enabled but there is no index field");
                return;
            }

            bool groupAlphabetically = MitaDex.Global.DBBool(applicationItem[GroupAlphabeticallyProperty].OrWhenNullOrEmpty("true"));
            dataContainer.GroupByExpression = item => {
                string fieldValue = null;
                var value = item.GetValue(indexField);
                if (value is List<object>)
                {
                    fieldValue = String.Empty;
                }
                else
                {
                    fieldValue = MitaDex.Global.DBString(value);
                }

                return groupAlphabetically
                    ? DLListControl.GetIndexerValueForHeader(fieldValue)
                    : fieldValue;
            };
        }

        /// <summary>
        /// Sort fields may be separated by "||" or commas, e.g. "Name,Date||City" gives Name, Date
        /// and City; no setting gives an empty list.
        /// </summary>
        internal static void SetupSorting(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
            Arg.NotNull("dataContainer", dataContainer);
            Arg.NotNull("applicationItem", applicationItem);

            var fields = applicationItem[SortFieldsProperty].OrWhenNullOrEmpty(String.Empty)
                .Split(new[] { "||", "," }, StringSplitOptions.RemoveEmptyEntries);
            dataContainer.SetSortFields(fields);
        }

        /// <summary>
        /// Opens the detail of the first item in the first group of the current result, passing the
        /// navigation arguments through; nothing happens when the result holds no items.
        /// </summary>
        static void ShowChildForNavigation(DLController dlController, ArgumentStore arguments, bool animated)
        {
            var selectedItem = dlController.DataContainer.GetResult()
                .SelectMany(group => group.ToList())
                .FirstOrDefault();

            if (selectedItem != null)
            {
                dlController.HandleItemSelected(selectedItem, arguments, animated);
            }
        }

        /// <summary>
        /// Header and footer are loaded first so the footer can join the script scope; when neither
        /// is configured the base scope is used.
        /// </summary>
        internal override Scope CreateScriptScope()
        {
            if (EnsureHeaderFooterLoaded())
            {
                return new ControlScope(base.CreateScriptScope(), footerLayout);
            }

            return base.CreateScriptScope();
        }

        #region Scripting
        /// <summary>
        /// Script access to FilterExpression on the given item; setting it only stores the value
        /// and triggers no refresh here.
        /// </summary>
        [ScriptProperty("Filter", false)]
        [ObfuscationAttribute(Exclude = true)]
        internal static string GetScriptFilter(ApplicationItem item)
        {
            Arg.NotNull("item", item);
            return item[FilterExpressionProperty];
        }

        [ScriptProperty("Filter", true)]
        [ObfuscationAttribute(Exclude = true)]
        internal static void SetScriptFilter(ApplicationItem item, string value)
        {
            Arg.NotNull("item", item);
            item[FilterExpressionProperty] = value;
        }

        /// <summary>
        /// Returns the current grouped result flattened into one list and copied with the loaded
        /// list's definition; null when the item has no data source, no result or no loaded list.
        /// </summary>
        [ScriptProperty("DataList", false)]
        [ScriptMethod("DataList")]
        [ObfuscationAttribute(Exclude = true)]
        internal static CMSList GetScriptDataList(ApplicationItem item)
        {
            Arg.NotNull("item", item);
            var dataSource = item.GetDataSource();
            if (dataSource != null)
            {
                var dataGroups = dataSource.GetResult();
                if (dataGroups != null)
                {
                    var cmsList = dataSource.CMSList;
                    if (cmsList != null)
                    {
                        var list = dataGroups.SelectMany(group => group.ToList()).ToList();
                        return DataManager.CopyDef(cmsList, list);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Acts only in master mode and only for list items: the selection is forwarded to every
        /// view that implements ISelectActiveItem.
        /// </summary>
        internal override void UpdateSelectedItem(object item)
        {
            if(IsMaster && item is CMSListContent){
                foreach (var v in this.activeViews)
                {
                    if (v is ISelectActiveItem)
                    {
                        (v as ISelectActiveItem).SelectItem(item as CMSListContent);
                    }
                }
            }
        }
        #endregion
    }
}
