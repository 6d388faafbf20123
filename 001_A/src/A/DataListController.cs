/*
 * Shows one set of list data in several interchangeable view controllers: list, map, graph, cover
 * flow, script and pager. All of them read from a single ERT container reached through
 * MVController. On the first OnShow the views are built from settings, the chosen view is
 * displayed and a data load starts. Later shows either reload data judged stale or push the
 * container's groups to every view again through ReloadControllers. A layer button cycles through
 * the views, and the action bar carries a favourites toggle and a mail button.
 * Register/UnregisterBasicScriptableEvents hide the activity indicator whenever a load finishes,
 * changes or fails.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.OS;
using Android.Views;
using Android.Widget;

using Pelvedor;
using static Pelvedor.Environment;
using MitaDex;


namespace A
{
    [FLJ("Lijst", 1)]
    [FLJ("Lijst")]
    [FLJ("DataList")]
    [OLJ("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
    internal partial class DataListController : MY<CMSListContent>, BAJ, IBlockSiblingNavigation, WN, DZJ
    {
        ///////////////////////////////////////////////////////
        //Constants
        ///////////////////////////////////////////////////////
        #region Constants




        #endregion


        ///////////////////////////////////////////////////////
        //Constructors
        ///////////////////////////////////////////////////////
        #region Constructors


        public DataListController()
            : base(2130903089, 2131427447)
        {
        }




        #endregion


        ///////////////////////////////////////////////////////
        //Public events
        ///////////////////////////////////////////////////////
        #region Public events


        public event EventHandler<RPT> OnReplaceApplicationItem;


        #endregion


        ///////////////////////////////////////////////////////
        //Public properties
        ///////////////////////////////////////////////////////
        #region Public properties


        protected bool HeaderTemplateAvailable
        {
            // True once ShowHeaderControlWithSearchFilter has stored a header control;
            // setupLayerContainers checks this so the search header is added only once.
            get { return searchTemplate != null; }
        }


        internal override bool IsSharingEnabled
        {
            get { return false; }
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Nothing is wired when AndroidExtensions.abd reports true for the incoming view.
            if (AndroidExtensions.abd(view))
            {
                return;
            }
            layerButton = this.FindViewById<ImageButton>(2131427509);
            if (!AndroidExtensions.abd(layerButton))
            {
                layerButton.Click += LayerButtonClicked;
                layerButton.SetBackgroundDrawable(HCJ.C(2130837631));
                layerButton.SetPadding(2, 2, 2, 2);
                layerButton.SetScaleType(ImageView.ScaleType.CenterInside);
                // The button starts hidden; UpdateLayerButtonForNextView shows it later, and only
                // when there is more than one view to switch to.
                layerButton.Visibility = ViewStates.Gone;
            }
            base.OnViewCreated(view, savedInstanceState);
        }


        public override void OnShow()
        {
            base.OnShow();
            // Registration is guarded by eventsRegistered, so running this on every show never
            // subscribes the handlers twice.
            RegisterBasicScriptableEvents();

            // First show only: build the views, display one and start the initial load.
            // viewInitialized keeps this from running again.
            if (!viewInitialized)
            {
                viewInitialized = true;
                InitializeControllers();

                // TXJ is the class paintMapView creates. When no map view was configured, the
                // layer button is passed to AndroidExtensions.X with 10.
                if (!controllers.Any(c => c.GetType() == typeof(TXJ)))
                {
                    var unused = AndroidExtensions.X<ImageButton>(layerButton, 10);
                }

                // displayedController starts null, so the first show always displays the chosen
                // view; DisplayCurrentController makes the same check when switching.
                if (displayedController != currentController)
                {
                    displayedController = currentController;
                    var shownController = AndroidExtensions.DisplayAt<XMJ>(currentController, this, 2131427508, -1, -1, false, null);
                }

                // The indicator is hidden again by any of the load, change and error handlers or
                // by HandleDataTaskCompleted.
                ShowActivityIndicator(null);

                // The load is not awaited. The result of DataProviderReloadRequired is passed as
                // its second argument.
                var loadTaskIgnored = AutoAssignDataSourceAsync<object>(null, DataProviderReloadRequired()).ConfigureAwait(false);
            }
            else if (DataIsOutdated)
            {
                // Later shows with stale data (see DataIsOutdated) ask the container to load
                // again.
                MVController.EM(true);
            }
            else
            {
                // Otherwise only the container's current groups are pushed to the views again.
                var reloadTask = ReloadControllers();
            }

            // Buttons are rebuilt on every show because OnHide removes them.
            ShowActionBarButtons();
        }


        public override void OnHide()
        {
            // Buttons, handlers and indicator are taken down before the base class handles the
            // hide.
            RemoveActionBarButtons();
            UnregisterBasicScriptableEvents();
            HideActivityIndicator();
            base.OnHide();
        }


        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();

            // This covers loads that end through the data task rather than through the container
            // events.
            HideActivityIndicator();
        }


        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
        }


        protected override void SetDataSource(ICollection<CMSListContent> items)
        {
            base.SetDataSource(items);
            // Each new data set is pushed to every view controller on a background task.
            var reloadTask = ReloadControllers();
        }


        public override void ApplyTheme()
        {
            base.ApplyTheme();
            // Theme changes are forwarded to every view controller as well.
            foreach (var controller in controllers)
            {
                controller.ApplyTheme();
            }
        }


        public bool CanBeMaster
        {
            get
            {
                // True only when at least one view controller is a DZJ that can be master and the
                // item has children to open. A capable view with zero children gives false.
                if (controllers != null)
                {
                    if (controllers.Any(controller => controller is DZJ && (controller as DZJ).CanBeMaster))
                    {
                        return ApplicationItem.Children.Count > 0;
                    }
                }
                return false;
            }
        }


        public bool IsMaster
        {
            // UpdateSelectedItem reads this before forwarding a selection to the views.
            get { return narrowResultsEnabled; }
            set
            {
                // The value is stored here and also passed to every child view, so a later call to
                // UpdateSelectedItem honours it.
                narrowResultsEnabled = value;
                foreach (var controller in controllers)
                {
                    if (controller is DZJ)
                    {
                        (controller as DZJ).IsMaster = value;
                    }
                }
            }
        }


        #endregion


        ///////////////////////////////////////////////////////
        //Action bar
        ///////////////////////////////////////////////////////
        #region Action bar


        void ShowActionBarButtons()
        {
            // Nothing to do until the controller is shown and has an action bar.
            if (!IsShown || AndroidExtensions.abd(AMActionBar))
            {
                return;
            }

            // Existing buttons are removed first, so repeated calls never stack duplicates, and
            // their slots are remembered for the re-add below.
            RemoveActionBarButtons();

            // Only one favourites variant is added: the active icon when only favourites are
            // listed, the inactive icon otherwise. Both call UpdateFavoriteStatus and both drop
            // the info button.
            if (showFavoritesButton)
            {
                UC = AndroidExtensions.R<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, UpdateFavoriteStatus, 34, favoritesButtonPosition), AndroidExtensions.Ios(34));
                AMActionBar.RemoveInfoButton();
            }
            else if (showInvertFavoritesButton)
            {
                UC = AndroidExtensions.R<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, UpdateFavoriteStatus, 34, favoritesButtonPosition), AndroidExtensions.Ios(34));
                AMActionBar.RemoveInfoButton();
            }

            if (showMailButton)
            {
                // mailButton is kept so that RemoveActionBarButtons knows there is a mail button
                // to take off.
                mailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, SendItemList, 34, mailbuttonPosition);
            }
        }


        void RemoveActionBarButtons()
        {
            if (!IsShown || AndroidExtensions.abd(AMActionBar))
            {
                return;
            }

            var scrollingFragment = QP.IU.W as WGJ;
            // When QP.IU.W is a WGJ, its TMT runs before any button is removed.
            if (scrollingFragment != null)
            {
                scrollingFragment.TMT();
            }

            // Example: the active variant sat in slot 2 and the inactive one is absent. Math.Max
            // keeps 2, and the next ShowActionBarButtons re-adds the toggle in slot 2.
            if (UC != null)
            {
                // The larger of the two removal results is kept, so the toggle comes back in the
                // same slot whichever variant was shown. DefaultIfNegative falls back to the old position when
                // nothing was removed.
                favoritesButtonPosition = SystemExtensions.DefaultIfNegative(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), favoritesButtonPosition);
            }
            if (mailButton != null)
            {
                // Same slot memory for the mail button.
                mailbuttonPosition = SystemExtensions.DefaultIfNegative(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), mailbuttonPosition);
            }
        }


        protected override void SetupFavoriteButtonInternal()
        {
            // When YUT is false the button flags keep their previous values.
            if (!YUT)
            {
                return;
            }
            // These two flags are always opposites after this point.
            showFavoritesButton = MVController.ShowOnlyFavorites;
            showInvertFavoritesButton = !MVController.ShowOnlyFavorites;
            showMailButton = SendButtonEnabled;

            // When the controller is not shown, OnShow draws the buttons later.
            if (IsShown)
            {
                ShowActionBarButtons();
            }
        }


        protected override void UpdateFavoriteStatus()
        {
            //Toggle de actie voor het tonen van alleen favorieten
            if (MVController != null)
            {
                // Flipping the mode changes which items the container yields, so the views are
                // refilled below.
                MVController.ShowOnlyFavorites = !MVController.ShowOnlyFavorites;
                this.KCT();
            }

            var reloadTask = ReloadControllers();
        }


        void SendItemList()
        {
            var shareText = GetShareText();

            // The share text is HTML, converted by Html.FromHtml and passed to CDJ.G with three
            // empty strings; the returned intent is started.
            StartActivity(CDJ.G(string.Empty, string.Empty, Android.Text.Html.FromHtml(shareText), string.Empty));
        }


        protected string GetShareText()
        {
            // Every match of the pattern in the template setting is replaced by the rendered
            // favourites, so one template can embed the list in several places. A fixed marker is
            // then stripped from the result.
            string shareText = Regex.Replace(this[BWU.J(158612)], BWU.J(158629), FormatFavoriteItems);
            shareText = (shareText ?? string.Empty).Replace(BWU.J(96346), "");
            return shareText;
        }


        string FormatFavoriteItems(Match match)
        {
            // Without a container or its data the match is replaced by nothing.
            if (MVController == null || MVController.YKT == null)
            {
                return string.Empty;
            }

            // The named group of each match supplies a per-item format. It is rendered once for
            // each favourite in container order and the results are joined; three favourites give
            // the format three times in a row.
            var itemFormat = new BWT(match.Groups[BWU.J(86571)].Value);
            var builder = new StringBuilder();
            foreach (var item in MVController.YKT.Where(content => content.IsFavorite))
            {
                builder.Append(itemFormat.ZJ(item));
            }
            return builder.ToString();
        }


        protected override void InitScript()
        {
            base.InitScript();

            // Template controllers that already exist receive the script here.
            if (headerTemplateController != null)
            {
                headerTemplateController.WJ = Script;
            }
            if (templateAlphabeticalOverlay != null)
            {
                templateAlphabeticalOverlay.WJ = Script;
            }
        }


        #endregion


        ///////////////////////////////////////////////////////
        //Layer button
        ///////////////////////////////////////////////////////
        #region Layer button


        void LayerButtonClicked(object sender, EventArgs e)
        {
            SwitchToNextView();
        }


        protected void SwitchToNextView()
        {
            // Example: views List, Map and Graph with Map showing. Graph is displayed, and the
            // button then shows the icon for List.
            XMJ nextController = GetNextController();
            if (nextController != null)
            {
                XMJ previousController = currentController;
                currentController = nextController;
                DisplayCurrentController(previousController);

                XMJ followingController = GetNextController();
                if (followingController != null)
                {
                    UpdateLayerButton(true, followingController.IZT);
                }
            }
        }


        XMJ GetNextController()
        {
            // With no current view or no views, PET.JJ is called and null is returned.
            if (currentController == null || controllers.Count < 1)
            {
                PET.JJ(BWU.J(158535));
                return null;
            }

            // A single view returns itself; DisplayCurrentController then does nothing because
            // that view is already displayed.
            if (controllers.Count == 1)
            {
                return currentController;
            }

            // The order wraps around: index 1 of 3 returns index 2, and index 2 returns index 0.
            var index = controllers.IndexOf(currentController);
            if (index < controllers.Count - 1)
            {
                return controllers[index + 1];
            }
            return controllers[0];
        }


        void UpdateLayerButtonForNextView()
        {
            // The button shows the icon of the view it would switch to, and only when at least two
            // views exist; otherwise it is hidden.
            bool multipleViews = controllers.Count > 1;
            if (multipleViews)
            {
                XMJ nextController = GetNextController();
                if (!AndroidExtensions.H(nextController))
                {
                    UpdateLayerButton(true, nextController.IZT);
                    return;
                }
            }
            // The view argument is not read when hiding.
            UpdateLayerButton(false, DataListView.List);
        }


        void UpdateLayerButton(bool visible, DataListView nextView)
        {
            if (AndroidExtensions.abd(layerButton))
            {
                return;
            }
            if (visible)
            {
                // The icon colour comes from DCJ.T applied to black and 0.8. When no image is
                // produced the old image stays, but the button is still made visible.
                var image = GetSwitchButtonImage(nextView, DCJ.T(Android.Graphics.Color.Black, 0.8f));
                if (!AndroidExtensions.H(image))
                {
                    layerButton.SetImageDrawable(image);
                }
                layerButton.Visibility = ViewStates.Visible;
                return;
            }
            layerButton.Visibility = ViewStates.Gone;
        }


        Android.Graphics.Drawables.Drawable GetSwitchButtonImage(DataListView view, Android.Graphics.Color color)
        {
            // Each switchable view has its own drawable, drawn with the given colour and a second
            // colour derived with 0.45. JavaScript, Pager and any other value give null.
            switch (view)
            {
                case DataListView.List:
                    return HCJ.C(ApplicationItem.DP, 2130837638, color, DCJ.T(color, 0.45f));
                case DataListView.Map:
                    return HCJ.C(ApplicationItem.DP, 2130837639, color, DCJ.T(color, 0.45f));
                case DataListView.Graph:
                    return HCJ.C(ApplicationItem.DP, 2130837634, color, DCJ.T(color, 0.45f));
                case DataListView.CoverFlow:
                    return HCJ.C(ApplicationItem.DP, 2130837633, color, DCJ.T(color, 0.45f));
                default:
                    return null;
            }
        }


        #endregion


        ///////////////////////////////////////////////////////
        //Event handlers
        ///////////////////////////////////////////////////////
        #region evenement handlers expliciet


        protected void RegisterBasicScriptableEvents()
        {
            // Together with the check in UnregisterBasicScriptableEvents, this flag pairs every
            // subscription with exactly one removal.
            if (eventsRegistered)
            {
                return;
            }

            eventsRegistered = true;

            this.DR += HandleContentDataLoadCompleted;
            CR += HandleContentChanged;
            // Reading MVController here finds or creates the container if it does not exist yet.
            if (MVController != null)
            {
                MVController.PSJ += HandleDataLoadCompleted;
                MVController.WSJ += HandleServiceError;
            }
        }


        protected void UnregisterBasicScriptableEvents()
        {
            if (!eventsRegistered)
            {
                return;
            }

            eventsRegistered = false;

            this.DR -= HandleContentDataLoadCompleted;
            CR -= HandleContentChanged;
            if (MVController != null)
            {
                MVController.PSJ -= HandleDataLoadCompleted;
                MVController.WSJ -= HandleServiceError;
            }
        }


        /// <summary>
        /// All four handlers do the same thing: whatever ended the load, the indicator is hidden.
        /// </summary>
        void HandleContentChanged(object sender, EventArgs e)
        {
            HideActivityIndicator();
        }


        void HandleContentDataLoadCompleted(object sender, EventArgs e)
        {
            HideActivityIndicator();
        }


        void HandleServiceError(object sender)
        {
            HideActivityIndicator();
        }


        void HandleDataLoadCompleted()
        {
            HideActivityIndicator();
        }


        #endregion


        ///////////////////////////////////////////////////////
        //Settings
        ///////////////////////////////////////////////////////
        #region Settings


        internal bool SkipListWithOneItem
        {
            // Stored as the bool's string form and read back through Global.DBBool. The setting
            // first passes through PHT.G with a fixed fallback.
            get { return Global.DBBool(PHT.G(this[BWU.J(157375)], BWU.J(83096))); }
            set { this[BWU.J(157375)] = value.ToString(); }
        }


        internal bool IsSearchEnabled
        {
            get
            {
                // True when the flag is on or either field list is non-blank. Example: flag off
                // and no search fields, but lookup fields set, gives true; all three empty gives
                // false.
                if (!Global.DBBool(this[BWU.J(157414)]))
                {
                    if (string.IsNullOrWhiteSpace(SearchFields))
                    {
                        return !string.IsNullOrWhiteSpace(SearchLookupFields);
                    }
                }
                return true;
            }
            set { this[BWU.J(157414)] = value.ToString(); }
        }


        internal bool UsesParentItemTemplate
        {
            get { return Global.DBBool(this[BWU.J(157439)]); }
            set { this[BWU.J(157439)] = value.ToString(); }
        }


        internal string Header
        {
            get { return PHT.G(this[BWU.J(157484)], IZT.U[BWU.J(157503)]); }
            set
            {
                // The list and cover flow controllers copied the header when they were built, so a
                // new value is pushed into any that already exist.
                this[BWU.J(157484)] = value;

                var listController = getFragmentWithLayout(DataListView.List) as MQJ;
                if (listController != null)
                {
                    listController.YKT = value;
                }
                var coverFlowController = getFragmentWithLayout(DataListView.CoverFlow) as GQJ;
                if (coverFlowController != null)
                {
                    coverFlowController.bn_ = value;
                }
            }
        }


        internal string TemplateLayout
        {
            // ShowHeaderControlWithSearchFilter uses this as the default search text.
            get { return PHT.G(this[BWU.J(115318)], IZT.U[BWU.J(114622)]); }
        }


        internal string SearchFields
        {
            get { return this[BWU.J(157554)]; }
        }


        internal string SearchLookupFields
        {
            get { return this[BWU.J(157579)]; }
        }


        internal string SortExpression
        {
            get { return this[BWU.J(157616)]; }
        }


        internal bool SendButtonEnabled
        {
            get { return Global.DBBool(this[BWU.J(157637)]); }
        }




        internal virtual ERT MVController
        {
            get
            {
                // The container is resolved once and then cached. FindDataSource also sets this field when it
                // creates the container.
                if (this.dataListContainerData == null)
                {
                    if (ke == null)
                    {
                        // ke keeps the raw lookup result, so FindDataSource runs once even when it
                        // returns something other than an ERT.
                        ke = this.FindDataSource<QRT>();
                    }
                    dataListContainerData = ke as ERT;
                    if (dataListContainerData == null)
                    {
                        // The fallback container gets this item and is reported through PET.O. It
                        // does not receive the sorting and grouping that FindDataSource applies.
                        var instance = new ERT
                        {
                            ApplicationItem = this.ApplicationItem
                        };
                        dataListContainerData = instance;
                        PET.O(BWU.J(157689), ApplicationItem.Widget);
                    }
                }
                return this.dataListContainerData;
            }
        }


        internal DataListView LayoutStyle
        {
            // Enum.ToObject accepts integers outside the declared members; for such a value
            // setupViewControllers finds no matching view and uses the first one.
            get { return (DataListView)Enum.ToObject(typeof(DataListView), Global.DBInt(this[BWU.J(157788)])); }
        }


        internal List<DataListView> mainContentItemLists
        {
            get
            {
                // Built once and cached. The five per-view flags go through nested AHT.G calls
                // with their views in the order List, Map, Graph, CoverFlow, JavaScript, and a
                // non-empty result is used.
                if (userViewSelection == null)
                {
                    var fromServerList = AHT.G(
                                            AHT.G(
                                                AHT.G(
                                                    AHT.G(
                                                        AHT.G(new List<DataListView>(), Global.DBBool(this[BWU.J(157811)]), DataListView.List),
                                                        Global.DBBool(this[BWU.J(157846)]), DataListView.Map),
                                                    Global.DBBool(this[BWU.J(157879)]), DataListView.Graph),
                                                Global.DBBool(this[BWU.J(157916)]), DataListView.CoverFlow),
                                            Global.DBBool(this[BWU.J(157961)]), DataListView.JavaScript);
                    if (fromServerList.Count > 0)
                    {
                        userViewSelection = fromServerList;
                        return userViewSelection;
                    }

                    // Otherwise a separated list of view names is parsed with Enum.Parse, which
                    // throws on an unknown name, and duplicates are dropped: Map, List, Map gives
                    // Map, List. An empty result is cached too, and setupViewControllers then
                    // builds only the list view.
                    string[] stringValues = PHT.G(this[BWU.J(158002)], BWU.J(331)).Split(new[] { BWU.J(158013) }, StringSplitOptions.RemoveEmptyEntries);
                    userViewSelection = stringValues.Select(value => (DataListView)Enum.Parse(typeof(DataListView), value)).Distinct().ToList();
                }
                return this.userViewSelection;
            }
        }


        void SetItemTemplate(string template)
        {
            // InitializeControllers hands this to CHT.G as the callback for the item template
            // setting.
            this[BWU.J(85477)] = template;
        }


        #endregion


        ///////////////////////////////////////////////////////
        //Data container
        ///////////////////////////////////////////////////////
        #region Data container


        protected override T FindDataSource<T>()
        {
            var instance = base.FindDataSource<T>();
            var data = instance as ERT;
            if (data != null)
            {
                data.ApplicationItem = this.ApplicationItem;
                // Sort, group-by field and grouping are applied before the container is cached.
                // ApplyGrouping runs last, so when it sets an expression it replaces the one from
                // ApplyGroupByField.
                ApplySortExpression(data, this.ApplicationItem);
                ApplyGroupByField(data, this.ApplicationItem);
                ApplyGrouping(data, this.ApplicationItem);

                this.dataListContainerData = data;
            }
            return instance;
        }


        internal static void ApplyGroupByField(ERT container, XGT item)
        {
            LST.G(BWU.J(158748), container);
            LST.G(BWU.J(153931), item);

            // Without a group field the container is left untouched.
            string groupField = item[BWU.J(157247)];
            if (string.IsNullOrEmpty(groupField))
            {
                return;
            }

            container.GroupByExpression = content =>
            {
                // A null or empty field value falls into a group named by a fixed IZT.U text.
                // Every group name passes through QHT.N.
                string groupName = Global.DBString(content.GetValue(groupField)) ?? IZT.U[BWU.J(271948)];
                if (string.IsNullOrEmpty(groupName))
                {
                    groupName = IZT.U[BWU.J(271948)];
                }
                return QHT.N(groupName);
            };
        }


        internal static void ApplyGrouping(ERT container, XGT item)
        {
            LST.G(BWU.J(158748), container);
            LST.G(BWU.J(153931), item);

            // DistinctField is copied even when grouping is off.
            container.DistinctField = item[BWU.J(158775)];

            // Grouping applies when the grouping flag is on or either group field setting is
            // non-empty. PHT.G then picks the field from the two settings; if none results, PET.GJ
            // is called and no expression is set.
            bool grouped = Global.DBBool(item[BWU.J(157203)])
                        || !string.IsNullOrEmpty(item[BWU.J(157247)])
                        || !string.IsNullOrEmpty(item[BWU.J(157226)]);
            if (grouped)
            {
                string groupField = PHT.G(item[BWU.J(157226)], item[BWU.J(157247)]);
                if (string.IsNullOrEmpty(groupField))
                {
                    PET.GJ(BWU.J(158802));
                    return;
                }

                bool groupAlphabetically = Global.DBBool(PHT.G(item[BWU.J(158897)], BWU.J(83096)));
                container.GroupByExpression = content =>
                {
                    string groupName = null;
                    object value = content.GetValue(groupField);
                    // All list-valued fields share one group with an empty name.
                    if (value is List<object>)
                    {
                        groupName = string.Empty;
                    }
                    else
                    {
                        groupName = Global.DBString(value);
                    }
                    // With the alphabetical option, the name is passed through MQJ.VKT before it
                    // is used as the key.
                    if (!groupAlphabetically)
                    {
                        return groupName;
                    }
                    return MQJ.VKT(groupName);
                };
            }
        }


        internal static void ApplySortExpression(ERT container, XGT item)
        {
            LST.G(BWU.J(158748), container);
            LST.G(BWU.J(153931), item);

            // The sort setting is split on two separators with empty entries dropped. An unset
            // setting gives an empty array, which is still passed to CKT.
            string[] sortFields = PHT.G(item[BWU.J(157616)], string.Empty).Split(new[] { BWU.J(158013), BWU.J(133813) }, StringSplitOptions.RemoveEmptyEntries);
            container.CKT(sortFields);
        }


        #endregion


        ///////////////////////////////////////////////////////
        //private properties
        ///////////////////////////////////////////////////////
        #region private properties


        /// <summary>
        /// Knop om te wisselen tussen de beschikbare weergaven (lijst, kaart, grafiek, coverflow)
        /// </summary>
        private ImageButton layerButton;
        /// <summary>
        /// Starts at -1 and is replaced by the slot reported when the favourites toggle is removed,
        /// so the toggle is re-added in the same slot.
        /// </summary>
        private int favoritesButtonPosition = -1;
        /// <summary>
        /// The same slot memory for the mail button.
        /// </summary>
        private int mailbuttonPosition = -1;


        /// <summary>
        /// Every view controller built by the paint methods, in creation order; GetNextController
        /// cycles through this order.
        /// </summary>
        private readonly List<XMJ> controllers = new List<XMJ>();


        /// <summary>
        /// De control om te filteren
        /// </summary>
        private DWSearchBar searchTemplate;
        /// <summary>
        /// Cache behind mainContentItemLists; null until the first read.
        /// </summary>
        private List<DataListView> userViewSelection;
        /// <summary>
        /// Set by ReloadControllers and cleared as soon as the background reload starts.
        /// </summary>
        private bool busyReloading;
        private bool showFavoritesButton;
        private bool showInvertFavoritesButton;
        private bool viewInitialized;
        /// <summary>
        /// Limits the skip-single-item check in ReloadCurrentControllerInBackground to the first
        /// load that has groups.
        /// </summary>
        private bool firstLoadHandled;
        /// <summary>
        /// Set by the PR event; until then DataIsOutdated is false.
        /// </summary>
        private bool staleCheckEnabled;
        private bool narrowResultsEnabled;


        /// <summary>
        /// The view chosen for display. displayedController is the one actually placed on screen,
        /// and the two differ until OnShow or DisplayCurrentController catches up.
        /// </summary>
        protected XMJ currentController;
        private XMJ displayedController;
        /// <summary>
        /// Cache for MVController, also filled by FindDataSource.
        /// </summary>
        private ERT dataListContainerData;
        private bool eventsRegistered;
        /// <summary>
        /// Item and header template controllers; each stays null when its template is not
        /// configured.
        /// </summary>
        protected CDT templateAlphabeticalOverlay;
        protected CDT headerTemplateController;
        protected System.Action<CMSListContent> ItemSelected;
        protected System.Func<CMSListContent, bool> ItemFilter;


        #endregion
    }
}
