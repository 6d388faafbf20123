/*
 * Defines three Android list controllers that put CMS and media RSS data into views.
 * RssMediaAudioController wraps media RSS items, adds an optional track-sorting button, and fills
 * the track number, duration and third text line of each row while its album-info panel stays
 * hidden. RssMediaNewsController loads CMS list content, labels its button from a parameter with a
 * localized fallback, and can turn a feature item into a detail feature when a news publication
 * holds exactly one entry. NewsDetailPagerController shows the loaded content in a swipeable pager
 * and picks the first page from an external data source ID or the item's data object. While it is
 * active it changes the rotation and full-screen settings and restores them when it is
 * deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.Controls.ActionBar;

namespace Pelvedor
{
    [GeneratedController("Muziek", 3)]
    sealed class RssMediaAudioController : MediaListController<MediaRssItemWrapper, LinearLayout, ListViewHolder<MediaRssItemWrapper>>
    {
        /// <summary>
        /// JNI constructor used when the Android runtime rebuilds the managed peer from an existing
        /// handle; it only forwards to the base.
        /// </summary>
        public RssMediaAudioController(IntPtr a, global::Android.Runtime.JniHandleOwnership b) : base(a, b)
        {
        }

        [BindView(2131427536)]
        protected LinearLayout linAlbumInfo { get; set; }

        [BindView(2131427537)]
        protected DWImageView imgAlbumArt { get; set; }

        [BindView(2131427539)]
        protected TextView tvAlbumTitle { get; set; }

        [BindView(2131427540)]
        protected TextView tvArtists { get; set; }

        [BindView(2131427542)]
        protected TextView tvReleaseDate { get; set; }

        [BindView(2131427541)]
        protected TextView tvCopyright { get; set; }

        protected override void BindViews()
        {
            // linAlbumInfo is used right after this call, so the base binding has to run first.
            base.BindViews();
            linAlbumInfo.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Reports that rows in this list cannot be selected.
        /// </summary>
        internal override bool ItemSelectable { get { return false; } }

        MediaRssAlbum rssAlbum;

        /// <summary>
        /// Plain get/set over rssAlbum with no checks, so null is accepted.
        /// </summary>
        internal MediaRssAlbum RssAlbum
        {
            get { return rssAlbum; }
            set { rssAlbum = value; }
        }

        internal int CurrentTracksHashcode { get; set; }

        protected override void InitializeController()
        {
            base.InitializeController();

            // CreateTrackSorting may return null; in that case no sort button is added to the
            // header.
            var trackSorting = MediaRssHelper.CreateTrackSorting(ApplicationItem);
            if (trackSorting != null) AddButton(trackSorting);
            // The load is started but not awaited, so InitializeController returns before any data
            // arrives; GetMediaRssData is passed in to turn the raw result into wrapped items.
            var task = InitializeDataAsync<object>(GetMediaRssData, false).ConfigureAwait(false);
        }
        protected override void BindData(int position, ListViewHolder<MediaRssItemWrapper> holder, MediaRssItemWrapper item)
        {
            base.BindData(position, holder, item);
            // Track number and duration are shown or hidden with the flag false and the third text
            // line with true; the two RelativeLayouts below read back TextTrackNr and
            // TextDuration, so these views must be filled first.
            var textDuration = holder.TextDuration.ShowHideAndChange(MediaRssHelper.GetDurationAsString(item, false), false);
            var textTrackNr = holder.TextTrackNr.ShowHideAndChange(MediaRssHelper.GetTrackNumber(item), false);
            var text3 = holder.Text3.ShowHideAndChange(item.Display.TextThree, true);
                
            // Each of the two layouts is driven by the text just placed in its matching view:
            // track number for the first, duration for the second.
            holder.View.FindViewById<RelativeLayout>(2131427717).FlipTextAndLoadImage(holder.TextTrackNr.Text);
            holder.View.FindViewById<RelativeLayout>(2131427719).FlipTextAndLoadImage(holder.TextDuration.Text);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Each header text view first gets the item style with empty text and then an explicit
            // colour: the title colour for the album title and the subtitle colour for artists and
            // release date; tvCopyright is left unstyled.
            tvAlbumTitle.ApplyStyleAndText(ApplicationItem.Style, "");
            tvAlbumTitle.SetTextColor(ApplicationItem.Style.TitleColor);

            tvArtists.ApplyStyleAndText(ApplicationItem.Style, "");
            tvArtists.SetTextColor(ApplicationItem.Style.SubTitleColor);

            tvReleaseDate.ApplyStyleAndText(ApplicationItem.Style, "");
            tvReleaseDate.SetTextColor(ApplicationItem.Style.SubTitleColor);
        }

        /// <summary>
        /// Key selectors that return the first and second display text lines of a wrapped item.
        /// </summary>
        private static string LinqGroupByTrackSort(MediaRssItemWrapper r)
        {
            return r.Display.TextOne;
        }

        private static string LinqGroupByTrackSort2(MediaRssItemWrapper r)
        {
            return r.Display.TextTwo;
        }

        /// <summary>
        /// Converts the loaded object into wrapped items for the current application item through
        /// MediaRssHelper.Wrap.
        /// </summary>
        private IList<MediaRssItemWrapper> GetMediaRssData(object props)
        {
            return MediaRssHelper.Wrap(props, ApplicationItem);
        }
    }

    [GeneratedController("News")]
    sealed class RssMediaNewsController : MediaListController<CMSListContent, LinearLayout, GridViewHolder<CMSListContent>>
    {
        private WhateverItem subItem;

        /// <summary>
        /// Fallback button label read from localization when the instance is created; BindButton
        /// uses it when no ButtonTitle parameter is set.
        /// </summary>
        public string strDisplayName = LocalizationStrings.DisplayNameText;

        public RssMediaNewsController(IntPtr a, global::Android.Runtime.JniHandleOwnership b) : base(a, b)
        {
        }

        /// <summary>
        /// Passes layout and view resource IDs to the base list controller, which decides how they
        /// are used.
        /// </summary>
        public RssMediaNewsController() : base(2130903116, 2131427434, 2130903091, 2130903067, 2131427432)
        {
        }

        internal override bool ItemSelectable { get { return false; } }

        protected override void InitializeController()
        {
            base.InitializeController();

            // Starts loading without awaiting it; RouteToSRC hands the loaded list through
            // unchanged.
            var ptask = InitializeDataAsync<List<CMSListContent>>(RouteToSRC, false).ConfigureAwait(false);
        }

        protected override void BindButton(GridViewHolder<CMSListContent> holder)
        {
            // Only holders that are ButtonHolder get a label: the ButtonTitle parameter when it is
            // non-empty, otherwise strDisplayName. Other holders go straight to the base call.
            var button = holder as ButtonHolder;
            
            if (button != null)
            {
                if (!string.IsNullOrEmpty(this[ParameterNames.ButtonTitle]))
                {
                    button.ButtonText(this[ParameterNames.ButtonTitle]);
                }else
                button.ButtonText(strDisplayName);
            }
            base.BindButton(holder);
        }

        protected override void BindData(int position, GridViewHolder<CMSListContent> holder, CMSListContent item)
        {
            base.BindData(position, holder, item);

            // Base binding runs first, then the holder binds itself.
            holder.Bind();
        }

        protected override void AfterCollectionChanged(GridViewHolder<CMSListContent> holder)
        {
            base.AfterCollectionChanged(holder);

            // After the collection changes, the holder is bound again with its own DataObject and
            // the controller's current ViewType.
            this.BindHolder(holder.DataObject, this.ViewType);
        }

        /// <summary>
        /// ArrangeSubFeature works on the passed item itself, changing its arguments and
        /// ControllerType, so the caller's object carries the changes.
        /// </summary>
        public static void PreInitializeWidget(WhateverItem item)
        {
            item = ArrangeSubFeature(item);
        }

        /// <summary>
        /// Chooses header sort buttons from parameters. A non-empty ListType is cast to int: 1 sets
        /// the archive label and a descending publish-date button, 2 sets the scheduled label and
        /// an ascending one, and any other value or a null cast adds nothing. NewsListType is
        /// checked only when ListType is empty.
        /// </summary>
        private void ConfigListButtons()
        {
            if (!string.IsNullOrEmpty(this[ParameterNames.ListType]))
            {
                var type = this[ParameterNames.ListType].SafeCast<int?>();
                if (type != null)
                {
                    switch (type.Value)
                    {
                        case 1:
                            this[ParameterNames.ListButtonText] = GeneratorStrings.ButtonNewsArchive;
                            this.AddButton(new HeaderButton<CMSListContent>(ListType.Descending, LinqGroupByDateAsc));
                            break;
                        case 2:
                            this[ParameterNames.ListButtonText] = GeneratorStrings.ButtonNewsScheduled;
                            this.AddButton(new HeaderButton<CMSListContent>(ListType.Ascending, LinqGroupByDate));
                            break;
                    }
                }
            }
            else
            if (this[ParameterNames.NewsListType] == GeneratorStrings.ButtonTypNews)
            {
                this[ParameterNames.ListButtonText] = GeneratorStrings.ButtonNewsOrder;
                // For the news type, three buttons are chained in this order: ascending by Order,
                // descending by publish date, ascending by Name.
                this.AddButton(new HeaderButton<CMSListContent>(ListType.Ascending, LinqGroupByOrder))
                    .AddButton(new HeaderButton<CMSListContent>(ListType.Descending, LinqGroupByType))
                    .AddButton(new HeaderButton<CMSListContent>(ListType.Ascending, LinqGroupByName));
            }
            else
            if (this[ParameterNames.NewsListType] == GeneratorStrings.ButtonTypBeide)
            {
                // For ButtonTypBeide, NewsListSortType chooses the same labels as ListType does,
                // but the buttons are added straight to Buttons instead of through AddButton.
                if (!string.IsNullOrEmpty(this[ParameterNames.NewsListSortType]))
                {
                    var sortType = this[ParameterNames.NewsListSortType].SafeCast<int?>();
                    if (sortType != null)
                    {
                        switch (sortType.Value)
                        {
                            case 1:
                                this[ParameterNames.ListButtonText] = GeneratorStrings.ButtonNewsArchive;
                                this.Buttons.Add(new HeaderButton<CMSListContent>(ListType.Descending, LinqGroupByMediaType));
                                break;
                            case 2:
                                this[ParameterNames.ListButtonText] = GeneratorStrings.ButtonNewsScheduled;
                                this.Buttons.Add(new HeaderButton<CMSListContent>(ListType.Ascending, LinqGroupByTransferType));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a detail feature: newItem is reused, or cloned from item with
        /// NewsDetailController when it is null. The full data list is stored in the repository as
        /// a new CMSContentCollection with a fresh Guid, and newItem points at it, with the chosen
        /// content's Id under a key formatted from the collection name and the collection Id as
        /// DataObject.
        /// </summary>
        private static WhateverItem ArrangeSubFeature(WhateverItem item, WhateverItem newItem, CMSListContent content, IList<CMSListContent> data)
        {
            if (newItem == null)
                newItem = item.CloneFeature(item.Caption, typeof(NewsDetailController));

            if (newItem.Arguments.ContainsKey(ExtraNames.DataObject))
                newItem.Arguments[ExtraNames.DataObject] = null;
            var dataList = new CMSContentCollection(item);
            dataList.AddRange(data);
            // A new Guid is used on every call, so each call writes a separate collection instead
            // of replacing an earlier one.
            dataList.Id = Guid.NewGuid();
            MitaDexExtras.MitaDex.Repository.Write(dataList);

            var argKey = string.Format(ExtraNames.InitialExternalDataSourceID, dataList.Name);

            newItem.Arguments[argKey] = content.Id;
            newItem.Arguments[ExtraNames.DataObject] = dataList.Id;
            // DefaultSortType is applied only when SortType is empty, so a value already set is
            // kept.
            if (string.IsNullOrEmpty(newItem[ParameterNames.SortType]))
            {
                newItem[ParameterNames.SortType] = GeneratorStrings.DefaultSortType;
            }
            // AutoDetailLink comes from Utils.BooleanResult applied to the source item's
            // AutoDetailLinkAnzeigen and AutoDetailLink parameters.
            newItem[ParameterNames.AutoDetailLink] = Utils.BooleanResult(item[ParameterNames.AutoDetailLinkAnzeigen], item[ParameterNames.AutoDetailLink]);

            return newItem;
        }

        /// <summary>
        /// For ButtonTypNews items, loads the publication. When it holds exactly one entry, the
        /// item itself is prepared as the detail feature (passed as both item and newItem) and its
        /// ControllerType becomes NewsDetailController, so that single entry opens straight in
        /// detail. With zero or several entries, or another list type, the controller type stays as
        /// it was.
        /// </summary>
        private static WhateverItem ArrangeSubFeature(WhateverItem item)
        {
            if (item[ParameterNames.NewsListType] == GeneratorStrings.ButtonTypNews)
            {
                var list = new HttpCMSPublication(item, null, true);
                if (list != null)
                {
                    var data = list.DataObject as IList<CMSListContent>;
                    if (data != null && data.Count == 1)
                    {
                        var sub = ArrangeSubFeature(item, item, data[0], data);
                        var sub2 = item.UpdateFeature(true);
                            
                        item.ControllerType = typeof(NewsDetailController);
                    }
                }
            }
            return item;
        }

        private static IList<CMSListContent> RouteToSRC(List<CMSListContent> query)
        {
            return query;
        }

        /// <summary>
        /// Group keys for the header buttons. Name and Order return their own fields and every
        /// other selector returns PublishDateTime; sort direction comes from the ListType given to
        /// each HeaderButton.
        /// </summary>
        private static object LinqGroupByDateAsc(CMSListContent d)
        {
            return d.PublishDateTime;
        }

        private static object LinqGroupByDate(CMSListContent d)
        {
            return d.PublishDateTime;
        }

        private static object LinqGroupByName(CMSListContent d)
        {
            return d.Name;
        }

        private static object LinqGroupByType(CMSListContent d)
        {
            return d.PublishDateTime;
        }

        private static object LinqGroupByOrder(CMSListContent d)
        {
            return d.Order;
        }

        private static object LinqGroupByMediaType(CMSListContent d)
        {
            return d.PublishDateTime;
        }

        private static object LinqGroupByTransferType(CMSListContent d)
        {
            return d.PublishDateTime;
        }
    }

    sealed partial class NewsDetailPagerController : ListController<CMSListContent>
    {
        CustomViewPager sliderPics;
        Controls.CirclePageIndicator indicator;
        /// <summary>
        /// Index into _contents of the page shown first; it starts at 0, SetupSlider sets it, and
        /// ViewFullSize uses it to choose the image.
        /// </summary>
        int initialExternalDataSourceID;
        /// <summary>
        /// List copied from the last UpdateViewData call; it is null until data first arrives.
        /// </summary>
        List<CMSListContent> _contents;
        /// <summary>
        /// Display settings saved in OnActivated and put back in OnDeactivated.
        /// </summary>
        bool _previousAllowRotation;
        bool _previousFullScreen;
        public NewsDetailPagerController() : base(2130903142, 2131427434)
        {
            initialExternalDataSourceID = 0;
        }

        public NewsDetailPagerController(IntPtr a, global::Android.Runtime.JniHandleOwnership b) : base(a, b)
        {
        }

        protected override void BindViews()
        {
            base.BindViews();

            // Events are hooked here; UnsubscribeEvents removes the same three handlers.
            SubscribeEvents();
            this.sliderPics = FindView<Pelvedor.CustomViewPager>(2131427592);
            this.sliderPics.EnableSwipe = true;
            indicator = this.FindView<Controls.CirclePageIndicator>(2131427593);
        }

        protected override void ManuallyForcedRefresh()
        {
            base.ManuallyForcedRefresh();

            // After a refresh forced by the user, calls SuppressCachingAfter(true) on the
            // application item.
            this.ApplicationItem.SuppressCachingAfter(true);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Rebuilds the view straight away when content from an earlier load is still held, as
            // when the view is recreated.
            if (_contents != null)
            OnUpdateView();
        }

        public override void OnStart()
        {
            // The load starts before base.OnStart with no converter and is not awaited;
            // RefreshSubject_Data, hooked to DataRefreshed, hides the indicator and updates the
            // view.
            var task = InitializeDataAsync<object>(null, false).ConfigureAwait(false);
            base.OnStart();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Menu actions are attached only when an action bar exists.
            var bar = AMActionBar; if (bar != null) bar.WithMenuActions(MenuActions.General(this.ApplicationItem));

            // The current rotation and full-screen flags are saved before rotation is forced on,
            // so OnDeactivated can restore them.
            this._previousAllowRotation = DisplaySettings.AllowRotation;
            this._previousFullScreen = DisplaySettings.FullScreen;

            DisplaySettings.AllowRotation = true;

            this.SetupLandscapeViews();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            DisplaySettings.AllowRotation = this._previousAllowRotation;
            DisplaySettings.FullScreen = this._previousFullScreen;

            this.CleanupLandscapeViews();
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            var orientation = newConfig.Orientation;

            // Landscape turns full screen on, asks an IFullScreenActivity through
            // ActivityHelper.Invoke to enter full screen, and drops the content top margin. Any
            // other orientation restores the saved full-screen flag and the style's top margin.
            if (orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                DisplaySettings.FullScreen = true;
                ActivityHelper.Invoke<IFullScreenActivity>(Activity, a => a.EnterFullScreen());
                ContentContainer.SetTopMargin(0);
            }
            else
            {
                // Restores _previousFullScreen instead of setting false, so an app that was
                // full-screen before activation stays that way.
                DisplaySettings.FullScreen = _previousFullScreen;
                ActivityHelper.Invoke<IFullScreenActivity>(Activity, a => a.ExitFullScreen());
                ContentContainer.SetTopMargin(ApplicationItem.Style.TopMargin);
            }
        }

        protected override void UpdateViewData(ICollection<CMSListContent> items)
        {
            base.UpdateViewData(items);

            // Copies the items into a list; SetupSlider and ViewFullSize read from this copy.
            _contents = items.ToList();
        }

        private global::Android.Support.V4.App.Fragment ViewPosition(int position, IList<CMSListContent> c)
        {
            // Builds the page fragment for a position, looking up its entry with ElementPlace.
            return new DetailScribePager(c.ElementPlace(position));
        }

        internal override void ViewFullSize()
        {
            base.ViewFullSize();

            // Looks up the entry at initialExternalDataSourceID; if that gives null, the method
            // returns without opening anything.
            var dataObject = _contents.ElementPlace(initialExternalDataSourceID);
            if (dataObject == null)
                return;

            // Both cache paths use one key, the Url when it is non-empty and otherwise the
            // ImageId; one path is for the mobile size and one for the raw size.
            var imagePath = MitaDex.Single.ImageCache.CreateImageCachedFilePath(string.IsNullOrEmpty(dataObject.Url) ? dataObject.ImageId : dataObject.Url, ImageRequestSize.Mobile);
            var rawPath = MitaDex.Single.ImageCache.CreateImageCachedFilePath(string.IsNullOrEmpty(dataObject.Url) ? dataObject.ImageId : dataObject.Url, ImageRequestSize.Raw);


            // Opens the picture activity with the two bundle keys and the raw and mobile paths.
            StartActivity(IntentExtensions.IntentPicture(BundleExtras.BundleExtrasArray[ExtraNames.ImageFullResicencePath], BundleExtras.BundleExtrasArray[ExtraNames.ImageLowResiscencePath], rawPath, imagePath));
        }

        protected void RefreshSubject_Data(object sender, EventArgs e)
        {
            HideActivityIndicator();
            OnUpdateView();
        }

        protected void UnsubscribeEvents()
        {
            ItemClicked -= HandleClicks;
            RefreshRequested -= ExecuteDataRefresh;
            DataRefreshed -= this.RefreshSubject_Data;
        }

        protected void SubscribeEvents()
        {
            ItemClicked += HandleClicks;
            RefreshRequested += ExecuteDataRefresh;
            DataRefreshed += this.RefreshSubject_Data;
        }

        private void SetupSlider()
        {
            // UpdateLock keeps slider setup from running at the same time as other code that holds
            // the same lock.
            lock (UpdateLock)
            {
                // The first call creates the adapter and picks the start page; later calls only
                // pass the new _contents to the existing adapter.
                if (sliderPics.Adapter == null)
                {
                    sliderPics.Adapter = new ListFragmentPagerAdapter<CMSListContent>(ChildFragmentManager, _contents, ViewPosition, null);
                    indicator.SetViewPager(sliderPics);
                    indicator.SetOnPageChangeListener(new PageChangeListener(PageChangedHandler, OnPageSelected));

                    CMSListContent selected = null;
                    // The start page is found by ExternalDataSourceID, compared case-insensitively
                    // and skipping entries that have none; failing that, by matching each Id
                    // string against ApplicationItem.DataObject.
                    var externalId = ItemExtensions.GetValue<string>(ApplicationItem, ExtraNames.ExternalDataSourceID, string.Empty);
                    if (!string.IsNullOrEmpty(externalId))
                    {
                        selected = _contents.FirstOrDefault(c => !string.IsNullOrEmpty(c.ExternalDataSourceID) && c.ExternalDataSourceID.Equals(externalId, StringComparison.OrdinalIgnoreCase));
                    }
                    if (selected == null)
                    {
                        if (ApplicationItem.DataObject != null)
                        {
                            selected = _contents.FirstOrDefault(c => c.Id.ToString().Equals(ApplicationItem.DataObject.ToString(), StringComparison.OrdinalIgnoreCase));
                        }
                    }

                    // Example: with five entries and a match at index 3, page 3 is chosen; with no
                    // match, 0. selected comes from _contents, so IndexOf finds it; the Count
                    // check stops an empty list, where 0 is not below Count, from selecting a
                    // page.
                    initialExternalDataSourceID = selected == null ? 0 : _contents.IndexOf(selected);
                    if (initialExternalDataSourceID < _contents.Count)
                    {
                        // OnPageSelected is called directly for the start page, and then the
                        // indicator is moved to it.
                        OnPageSelected(initialExternalDataSourceID);
                        indicator.SetCurrentItem(initialExternalDataSourceID);
                    }
                }
                else
                {
                    (sliderPics.Adapter as ListFragmentPagerAdapter<CMSListContent>).UpdateItems(_contents);
                }
            }
        }
    }
}
