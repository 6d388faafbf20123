/*
 * Drives a data-list page that shows one data provider's records through one or more switchable
 * views, with an optional search or parameter header, header and footer templates, and favorite
 * and email toolbar buttons. The first attach reads configuration, builds the views and header,
 * displays the active view and starts an update. Later attaches refresh stale data or simply
 * reload. ScheduleLoad runs LoadActiveView on a background task, which gives the grouped provider
 * content to the active view first and then to the rest. The lazily created DataProvider and the
 * ordered _views list are shared state for most members, and flags keep subscriptions and loads
 * from stacking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.IoC;
using DataListView = A.DataListTypes.DataListView;

namespace A
{
	#pragma warning disable

	[FragmentAlias("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	[TemplateAlias("DataList")]
	[TemplateAlias("Lijst")]
	[TemplateAlias("Lijst", 1)]
	partial class CMSListPage
		: LayoutTemplateFragment<Pelvedor.CMSListContent>
		, ICMSListViewDelegate
		, IControlWithCmsContentSelected
		, ICanReactivate
		, ISendsCoverflowViewEditingEvents
	{
		public CMSListPage() : base(2130903089, 2131493001) {}
		/// <summary>
		/// The Android runtime needs this constructor to wrap an existing native instance.
		/// </summary>
		protected CMSListPage (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		#region Events

		/// <summary>
		/// Raised by SelectSingleItem with the prepared detail item when a first load finds exactly
		/// one record and skipping is configured.
		/// </summary>
		public event EventHandler<CmsProductSelectedEventArgs> OnCmsContentSelected;

		#endregion

		#region UI members

		/// <summary>
		/// Once set, BuildHeaderView and ShowSearchView return early, which keeps later calls from
		/// adding a second header.
		/// </summary>
		private FilterHeaderView _headerView;

		private ImageButton toolbarButton;

		/// <summary>
		/// Non-null once the mail button was added. RemoveToolbarButtons then removes it and
		/// records its margin.
		/// </summary>
		private View AddTopEmailButton;

		/// <summary>
		/// Turns true on the first OnPageAttached, so configuration and view building run only once
		/// per page instance.
		/// </summary>
		bool _initialized;

		/// <summary>
		/// Used to prevent some event handlers from stacking up.
		/// </summary>
		private bool _eventsSubscribed;

		/// <summary>
		/// The controller last placed in the container. Comparing it with _activeView avoids
		/// displaying the same view twice.
		/// </summary>
		private ListPageViewController _displayedView;

		/// <summary>
		/// Set from the provider's favorites-only state in OnAllowEmbeddedUpdateChanged, and
		/// selects the active favorite button.
		/// </summary>
		bool _allowInactiveFavorites;

		/// <summary>
		/// Copied from IsEmailEnabled, and decides whether AddToolbarButtons adds the mail button.
		/// </summary>
		bool _sendEmail;

		/// <summary>
		/// Always the opposite of _allowInactiveFavorites when set, and selects the inactive
		/// favorite button.
		/// </summary>
		bool _allowEmailIconDisplay;

		internal const string COLUMNS_PROPERTY = "Columns";

		internal const string SHOW_PARENT_ITEM_PROPERTY = "ShowParentItemInHeader";

		internal const string HEADERDATATEMPLATE_PROPERTY = "HeaderTemplate";

		internal const string HEADERDATAPROVIDERCONTENT_PROPERTY = "Header_DataProviderId";

		internal const string HEADERDATABASETABLECONTENTGUID_PROPERTY = "Header_DataProviderTableId";

		internal const string LISTVIEWTEMPLATE_PROPERTY = "ItemTemplate";

		internal const string SORTFIELD_PROPERTY = "SortFields";

		internal const string DISTINCTFIELD_PROPERTY = "DistinctField";

		internal const string GROUP_ALPHABETICALLY_PROPERTY = "GroupAlphabetically";

		internal const string INDEXFIELD_PROPERTY = "IndexField";

		internal const string HEADERFIELD_PROPERTY = "HeaderField";

		internal const string EMPTYTEXT_PROPERTY = "EmptyText";

		internal const string DATABASETABLEGUID_PROPERTY = "DataTableId";

		internal const string CUSTOM_QUERY_PROPERTY = "FilterExpression";

		internal const string SEARCH_FIELDS_PROPERTY = "SearchFields";

		internal const string SEARCH_LOOKUP_FIELDS_PROPERTY = "SearchLookupFields";

		internal const string ALLOW_LISTVIEW_PROPERTY = "IsListViewEnabled";

		internal const string ALLOW_MAPVIEW_PROPERTY = "IsMapViewEnabled";

		internal const string PIN_FIELD_PROPERTY = "PinField";

		internal const string ALLOW_COVERFLOW_PROPERTY = "IsCoverFlowViewEnabled";

		internal const string COVERFLOW_TITLE_FIELD_PROPERTY = "Coverflow_TitleField";

		internal const string COVERFLOW_IMAGE_FIELD_PROPERTY = "Coverflow_ImageField";

		internal const string DEFAULT_VIEW_PROPERTY = "DefaultView";

		internal const string ENABLE_FEATURED_ITEMS_PROPERTY = "EnableFeaturedItems";

		internal const string FEATURED_ITEMS_TEMPLATE_PROPERTY = "FeaturedItemsTemplate";

		internal const string FEATURED_ITEMS_FILTER_PROPERTY = "FeaturedItemsFilter";

		internal const string SKIPLIST_WITH_ONE_ITEM_PROPERTY = "SkipListWithOneItem";

		internal const string TEMPLATELAYOUT_PROPERTY = "TemplateLayout";

		internal const string DETAIL_TEMPLATE_PROPERTY = "DetailTemplate";

		/// <summary>
		/// Active view.
		/// </summary>
		protected ListPageViewController _activeView;

		#endregion

		#region Data members

		/// <summary>
		/// Backing cache for DataProvider. CreateDataProvider also assigns it.
		/// </summary>
		CmsDataProvider _dataProvider;

		/// <summary>
		/// Null until ActiveViews first computes it. After that the list is reused without
		/// re-reading configuration.
		/// </summary>
		private List<DataListView> _availableViews = null;

		/// <summary>
		/// Marks that LoadActiveView has done its first load. Only that load may skip the list for
		/// a single record.
		/// </summary>
		private bool _updated;

		/// <summary>
		/// Set by OnDeactivated. NeedsRefresh requires it before refreshing on a later attach.
		/// </summary>
		private bool _wasDeactivated;

		/// <summary>
		/// True from ScheduleLoad until LoadActiveView starts, so requests in between collapse into
		/// the queued load.
		/// </summary>
		bool _updating;

		protected TemplateElement _headerDescription;

		protected TemplateElement _footerDescription;

		protected Action<Pelvedor.CMSListContent> _itemSelectedAction;

		protected Func<Pelvedor.CMSListContent, bool> _itemSelectability;

		/// <summary>
		/// Backing value for IsEditingEnabled.
		/// </summary>
		private bool _editingEnabled;

		/// <summary>
		/// Margin returned when the favorite button is removed, reused when it is added again. -1
		/// until one has been recorded.
		/// </summary>
		private int topFavoriteMarginLeft = -1;

		/// <summary>
		/// Same as topFavoriteMarginLeft, for the mail button.
		/// </summary>
		private int topEmailMarginLeft = -1;

		/// <summary>
		/// Controllers in build order. This order is also the cycle the view switch button steps
		/// through.
		/// </summary>
		private readonly List<ListPageViewController> _views
			= new List<ListPageViewController>();

		#endregion

		/// <summary>
		/// Indicates whether a header view has been created.
		/// </summary>
		protected bool HasHeaderView => _headerView != null;

		internal override bool SupportsWrapContent => false;

		/// <summary>
		/// Sets up the view switch button of the toolbar.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// A disposed native view skips the whole method, including base.OnViewCreated.
			if (view.IsDisposed()) return;

			this.toolbarButton = ((ITemplatePage)this).FindView<ImageButton>(2131493063);

			// The button starts hidden. UpdateViewSwitchButton shows it only when more than one
			// view exists.
			if (!this.toolbarButton.IsDisposed()) {

				this.toolbarButton.Click += this.OnViewSwitchClicked;
				this.toolbarButton.SetBackgroundDrawable(ThemeService.GetDrawable(2130837628));
				this.toolbarButton.SetPadding(2, 2, 2, 2);
				this.toolbarButton.SetScaleType(ImageView.ScaleType.CenterInside);
				this.toolbarButton.Visibility = ViewStates.Gone;
			}

			base.OnViewCreated(view, savedInstanceState);
		}

		public override void OnPageAttached()
		{
			base.OnPageAttached();

			// Runs on every attach. The _eventsSubscribed flag keeps handlers from stacking.
			SubscribeEvents();

			if (_initialized == false)
			{
				_initialized = true;

				UpdateConfiguration();

				// Without a map view the switch button gets an extra right margin.
				if (!_views.Any(view => view.GetType() == typeof(ListPageMapView)))
				{
					toolbarButton.AddRightMargin(10);
				}

				// _displayedView is still null on first attach, so the active view chosen by
				// BuildViews is placed in the container here.
				if (_displayedView != _activeView)
				{
					_displayedView = _activeView;

					_activeView.DisplayAt(this, 2131493062, -1, -1, false, null);
				}

				// Hidden again by the content events, ProcessPendingEvents or detach, whichever
				// comes first.
				ShowActivityIndicator(null);

				// Not awaited, so attaching returns at once. ShouldUpdate's result is passed
				// along.
				RunUpdateAsync<object>(null, ShouldUpdate()).ConfigureAwait(false);
			}
			else if (NeedsRefresh)
			{
				// Reattach after a deactivation with data more than five minutes old forces a
				// provider refresh.
				DataProvider.Refresh(true);
			}
			else
			{
				// Otherwise the views are reloaded from the provider's current data.
				ScheduleLoad();
			}

			// Called on every attach. AddToolbarButtons removes existing buttons first, so they
			// are not duplicated.
			AddToolbarButtons();
		}

		public override void OnPageDetached()
		{
			// Mirrors OnPageAttached, so a later attach adds buttons and subscribes handlers again
			// without duplicates.
			RemoveToolbarButtons();
			UnsubscribeEvents();

			HideActivityIndicator();

			base.OnPageDetached();
		}

		internal override void ProcessPendingEvents()
		{
			base.ProcessPendingEvents();

			HideActivityIndicator();
		}

		private void AddToolbarButtons()
		{
			// Returns when the page is not shown or the action bar is gone.
			// OnAllowEmbeddedUpdateChanged calls again once shown.
			if (!IsShown || AMActionBar.IsDisposed())
				return;

			// Removing first keeps repeated calls from adding duplicates and captures the current
			// margins for reuse.
			RemoveToolbarButtons();

			// Favorites-only mode shows the active favorite button; otherwise the inactive one is
			// used when allowed. Either one replaces the info button and calls ToggleFavorites.
			if (_allowInactiveFavorites)
			{
				ButtonFavoriteActive = AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, ToggleFavorites, 34, topFavoriteMarginLeft).WithAnimation(AndroidExtensions.FadeInAnimation(34));
				AMActionBar.RemoveInfoButton();
			}
			else if (_allowEmailIconDisplay)
			{
				ButtonFavoriteActive = AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, ToggleFavorites, 34, topFavoriteMarginLeft).WithAnimation(AndroidExtensions.FadeInAnimation(34));
				AMActionBar.RemoveInfoButton();
			}

			if (_sendEmail)
			{
				AddTopEmailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, SendEmail, 34, topEmailMarginLeft);
			}
		}

		private void RemoveToolbarButtons()
		{
			if (!IsShown || AMActionBar.IsDisposed())
				return;

			var parent = AppContext.Current.Activity as MainActivity;

			if (parent != null)
			{
				parent.ResetUpdateButton();
			}

			if (ButtonFavoriteActive != null)
			{
				// Both favorite types are removed because either may be shown. The larger returned
				// margin is kept.
				topFavoriteMarginLeft = Helpers.IfValid(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), topFavoriteMarginLeft);
			}

			if (AddTopEmailButton != null)
			{
				topEmailMarginLeft = Helpers.IfValid(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), topEmailMarginLeft);
			}
		}

		protected override void OnScriptChanged()
		{
			base.OnScriptChanged();

			// Header and footer templates follow the page's current script so their expressions
			// evaluate against it.
			if (_footerDescription != null)
			{
				_footerDescription.Script = Script;
			}

			if (_headerDescription != null)
			{
				_headerDescription.Script = Script;
			}
		}

		protected override void OnAllowEmbeddedUpdateChanged()
		{
			// Nothing changes unless embedded updates are allowed.
			if (!AllowEmbeddedUpdate)
			{
				return;
			}

			// The two flags are opposites, so AddToolbarButtons shows exactly one favorite button
			// variant.
			_allowInactiveFavorites = DataProvider.ShowOnlyFavorites;
			_allowEmailIconDisplay = !DataProvider.ShowOnlyFavorites;
			_sendEmail = IsEmailEnabled;

			if (IsShown)
			{
				AddToolbarButtons();
			}
		}

		void SendEmail()
		{
			// Builds the alert HTML with favorites expanded and opens an email intent whose only
			// non-empty argument is that HTML.
			var html = BuildAlertText();

			StartActivity(EmailIntentBuilder.Create(string.Empty, string.Empty, Html.FromHtml(html), string.Empty));
		}

		private void OnViewSwitchClicked(object sender, EventArgs e)
		{
			SwitchToNextView();
		}

		/// <summary>
		/// Adds the header view above the list.
		/// </summary>
		/// <param name="view">Header view.</param>
		private void ShowHeaderView(FilterHeaderView view)
		{
			if (view == null)
				return;

			// Stored before the view is added, so HasHeaderView is true from here on.
			_headerView = view;
			view.Hint = SearchHint;
			var headerLayout = DialogView.FindViewById<FrameLayout>(2131493061);
			headerLayout.AddView(view);
			// The header container becomes visible only once a header view exists.
			headerLayout.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Gets the toolbar icon for a view type.
		/// </summary>
		/// <param name="view">View type.</param>
		/// <param name="color">Color.</param>
		private Drawable GetViewIcon(DataListView view, Color color)
		{
			// The icon shows the view the button switches to. It uses the given color and a 45%
			// alpha variant. JavaScript and Pager get no icon, so the previous image stays.
			switch (view)
			{
				case DataListView.List:
					return ThemeService.GetDrawable (ApplicationItem.Style, 2130837635, color, color.WithAlpha(0.45f));

				case DataListView.Map:
					return ThemeService.GetDrawable (ApplicationItem.Style, 2130837636, color, color.WithAlpha(0.45f));

				case DataListView.Graph:
					return ThemeService.GetDrawable (ApplicationItem.Style, 2130837631, color, color.WithAlpha(0.45f));

				case DataListView.CoverFlow:
					return ThemeService.GetDrawable (ApplicationItem.Style, 2130837630, color, color.WithAlpha(0.45f));

				default:
					return null;
			}
		}

		protected void SubscribeEvents()
		{
			// Repeated calls return here, so each handler is attached at most once per subscribe
			// and unsubscribe pair.
			if (_eventsSubscribed) return;

			_eventsSubscribed = true;
			ContentLoaded += OnContentLoaded;
			NewContentLoaded += OnNewContentLoaded;

			// The base DataProvider getter never returns null, but an override may.
			if (DataProvider != null)
			{
				DataProvider.ContentsUpdated += OnContentsUpdated;
				DataProvider.ContentsNotAvailable += OnContentsNotAvailable;
			}
		}

		protected void UnsubscribeEvents()
		{
			if (!_eventsSubscribed) return;

			_eventsSubscribed = false;
			ContentLoaded -= OnContentLoaded;
			NewContentLoaded -= OnNewContentLoaded;

			if (DataProvider != null)
			{
				DataProvider.ContentsUpdated -= OnContentsUpdated;
				DataProvider.ContentsNotAvailable -= OnContentsNotAvailable;
			}
		}

		/// <summary>
		/// This handler and the three below only hide the activity indicator shown on first attach,
		/// whichever way loading ends.
		/// </summary>
		void OnNewContentLoaded(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		void OnContentLoaded(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		void OnContentsNotAvailable(object e)
		{
			HideActivityIndicator();
		}

		void OnContentsUpdated()
		{
			HideActivityIndicator();
		}

		#region Configuration properties

		/// <summary>
		/// Indicates whether the detail page is opened directly when the list holds a single item.
		/// </summary>
		internal bool SkipListWithOneItem
		{
			// An empty value is replaced by a fixed default before parsing, so an unset option
			// need not read as false.
			get { return ValueParser.ToBool(StringHelper.IfEmpty(this[StringTable.Get(251701)], StringTable.Get(15060))); }

			set { this[StringTable.Get(251701)] = value.ToString(); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether searching is enabled, either by setting or by configured search fields.
		/// </summary>
		internal bool IsSearchEnabled
		{
			get
			{
				// True when the flag is set, or when either search field list is non-blank. For
				// example, a false flag with lookup fields set still gives true.
				if (!ValueParser.ToBool(this[StringTable.Get(251740)]))
				{
					if (string.IsNullOrWhiteSpace(SearchFields))
					{
						return !string.IsNullOrWhiteSpace(SearchLookupFields);
					}
				}

				return true;
			}
			set
			{
				this[StringTable.Get(251740)] = value.ToString();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the parent item is shown in the header.
		/// </summary>
		internal bool ShowParentItemInHeader
		{
			get { return ValueParser.ToBool(this[StringTable.Get(251765)]); }
			set { this[StringTable.Get(251765)] = value.ToString(); }
		}

		/// <summary>
		/// Gets or sets the name of the item template.
		/// </summary>
		internal string TemplateName
		{
			// An empty setting falls back to a localized default template name.
			get { return StringHelper.IfEmpty(this[StringTable.Get(251810)], Localization.Texts[StringTable.Get(251829)]); }

			set
			{
				// Besides storing the value, the name is pushed into any list and cover flow views
				// already built. Other views are left alone.
				this[StringTable.Get(251810)] = value;

				var listView = GetView(DataListView.List) as ListPageView;
				if (listView != null)
				{
					listView.TemplateName = value;
				}

				var coverFlowView = GetView(DataListView.CoverFlow) as ListPageCoverFlowView;
				if (coverFlowView != null)
				{
					coverFlowView.TemplateName = value;
				}
			}
		}

		/// <summary>
		/// Gets the hint shown in the header view.
		/// </summary>
		internal string SearchHint => StringHelper.IfEmpty(this[StringTable.Get(28963)], Localization.Texts[StringTable.Get(28348)]);

		internal string SearchFields => this[StringTable.Get(251880)];

		internal string SearchLookupFields => this[StringTable.Get(251905)];

		internal string SortFields => this[StringTable.Get(67861)];

		internal bool IsEmailEnabled => ValueParser.ToBool(this[StringTable.Get(251942)]);

		/// <summary>
		/// Gets the webservice configured for this page.
		/// </summary>
		internal CmsWebservice Webservice
		{
			get
			{
				// Read from ApplicationItem. Returns null when no Guid is configured or no
				// webservice has that id.
				var webserviceId = ValueParser.ToNullableGuid(ApplicationItem[StringTable.Get(199466)]);
				if (webserviceId.HasValue)
				{
					return AppState.MitaDex.Webservices.FindById(webserviceId.Value);
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the dataprovider.
		/// </summary>
		/// <value>The dataprovider.</value>
		internal virtual CmsDataProvider DataProvider
		{
			get
			{
				// The provider is created once. An existing CurrentDataProvider is reused,
				// otherwise one is created.
				if (_dataProvider == null)
				{
					if (CurrentDataProvider == null)
					{
						CurrentDataProvider = CreateDataProvider<IDataSource>();
					}

					_dataProvider = CurrentDataProvider as CmsDataProvider;

					// A provider of the wrong type is logged, and an empty CmsDataProvider bound
					// to the item takes its place, so the getter still returns one.
					if (_dataProvider == null)
					{
						_dataProvider = new CmsDataProvider { ApplicationItem = ApplicationItem };
						Logger.Error(StringTable.Get(251965), ApplicationItem.Widget);
					}
				}

				return _dataProvider;
			}
		}

		/// <summary>
		/// Gets the default view.
		/// </summary>
		/// <value>The default view.</value>
		internal DataListView DefaultView => (DataListView)Enum.ToObject (typeof (DataListView), ValueParser.ToInt (this[StringTable.Get(252064)]));

		internal List<DataListView> ActiveViews
		{
			get
			{
				// Computed once from per-view boolean flags in a fixed order: List, Map, Graph,
				// CoverFlow, JavaScript.
				if (_availableViews == null)
				{
					var lstAvailableViews = new List<DataListView>()
						.AddIf (ValueParser.ToBool (this[StringTable.Get(252087)]), DataListView.List)
						.AddIf (ValueParser.ToBool (this[StringTable.Get(252122)]), DataListView.Map)
						.AddIf (ValueParser.ToBool (this[StringTable.Get(252155)]), DataListView.Graph)
						.AddIf (ValueParser.ToBool (this[StringTable.Get(252192)]), DataListView.CoverFlow)
						.AddIf (ValueParser.ToBool (this[StringTable.Get(252237)]), DataListView.JavaScript);

					if (lstAvailableViews.Count > 0)
					{
						_availableViews = lstAvailableViews;
						return _availableViews;
					}

					// With no flags set, a semicolon list of enum names is used instead,
					// defaulting to "List" with duplicates removed. For example, "Map;List;Map"
					// gives Map, List. An unknown name makes Enum.Parse throw.
					_availableViews = StringHelper.IfEmpty (this[StringTable.Get(187694)], "List").Split (new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
						.Select (i => (DataListView)Enum.Parse (typeof (DataListView), i)).Distinct ().ToList ();
				}

				return _availableViews;
			}
		}
		#endregion

		/// <summary>
		/// Called by the lists when the contents should be displayed in a detail page.
		/// </summary>
		/// <param name="content">Content.</param>
		protected virtual void ShowDetail(Pelvedor.CMSListContent content)
		{
			// Opens the detail with no extra arguments and with the script run.
			ShowDetail(content, null, true);
		}

		/// <summary>
		/// Shows the detail page.
		/// </summary>
		/// <param name="content">Content.</param>
		/// <param name="args">Arguments.</param>
		/// <param name="runScript">If set to <c>true</c> run script.</param>
		protected virtual void ShowDetail(Pelvedor.CMSListContent content, ItemArguments args, bool runScript)
		{
			// A script ItemSelected handler reads the record through SelectedItem, set just before
			// it runs. The detail page still opens afterwards.
			if (Script != null)
			{
				if (Script.HasEvent("CmsListView", "ItemSelected"))
				{
					SelectedItem = content;
					Script.ExecuteEvent("CmsListView", "ItemSelected", null, 0);
				}
			}

			// Nothing opens when no subitem can be built.
			var subItem = this.GetSubitem(content, args);
			if (subItem != null)
			{
				var copyTemp = subItem.Copy(false);
				ShowSubItem (subItem, runScript);
			}
		}

		/// <summary>
		/// Creates the application item for the selected detail, sets the
		/// current page and adds additional arguments.
		/// </summary>
		/// <returns>The subitem.</returns>
		/// <param name="content">Content.</param>
		/// <param name="args">Arguments.</param>
		protected virtual AppItem GetSubitem(Pelvedor.CMSListContent content, ItemArguments args)
		{
			// A null record returns null.
			if (content == null)
			{
				Logger.Debug("No subitem for empty content");
				return null;
			}

			// Changes the page's own item: its key value becomes the record name, and client-only
			// children are removed from it.
			ApplicationItem.KeyValue = content.Name;
			ApplicationItem.Children.RemoveAll(child => child.IsClientOnly);

			Type subpageControllerType;
			// No children gives no detail. One child supplies its controller type. Several use the
			// generic detail page.
			switch (ApplicationItem.Children.Count)
			{
				case 0:
					return null;
				case 1:
					subpageControllerType = ApplicationItem.Children.First().ControllerType;
					break;
				default:
					subpageControllerType = typeof(CMSDetailPage);
					break;
			}

			if (DataProvider.Content == null)
			{
				return null;
			}

			var result = ItemFactory.CreateDetail(ApplicationItem, DataProvider.Content, content, subpageControllerType);

			if (result == null)
			{
				return null;
			}

			// Extra arguments overwrite any existing arguments with the same keys.
			if (args != null)
			{
				foreach (var item in args)
				{
					result.Arguments[item.Key] = item.Value;
				}
			}

			// A free-form list detail with a blank value gets a path formatted from this page's
			// item.
			if (result.ControllerType == typeof(FreeFormListPage))
			{
				if (string.IsNullOrWhiteSpace(result[StringTable.Get(45816)]))
				{
					result[StringTable.Get(45816)] = AppItem.FormatPath(StringTable.Get(120451), new[] { ApplicationItem });
				}
			}

			// The detail gets this page's provider id and type, so it can reach the same data.
			ItemHelper.SetArgument(result, "DataProviderId", ApplicationItem["DataProviderId"], true);
			ItemHelper.SetArgument(result, "DataProviderType", ApplicationItem["DataProviderType"], true);
			return result;
		}

		#region Load and display items

		/// <summary>
		/// Setup configuration properties.
		/// </summary>
		protected virtual void UpdateConfiguration()
		{
			// The template is set only when the configured value is non-empty.
			StringHelper.IfNotEmpty(this[StringTable.Get(120599)], SetTemplate);

			// Views are built before the header and footer so CreateHeaderAndFooter can hand
			// templates to the active list view.
			BuildViews();
			BuildHeaderView();
			BuildHeaderFooter();
			LoadHeaderDataAsync();

			// Subscribed once, because this runs under the _initialized guard in OnPageAttached.
			Deactivated += OnDeactivated;

			foreach (var view in _views)
			{
				// Every view opens details through ShowDetail and refreshes the provider on
				// pull-to-refresh.
				view.ItemSelected = ShowDetail;
				view.PullToRefreshHandler = RefreshData;
			}
		}

		protected virtual Task RefreshAsync()
		{
			// Runs the blocking RefreshAndWait on the thread pool so the caller is not held for up
			// to thirty seconds.
			return Task.Run(() => RefreshAndWait());
		}

		protected virtual Task LoadHeaderDataAsync()
		{
			return Task.Run(() => LoadHeaderData());
		}

		protected virtual void OnHeaderWebserviceExecuted(object sender, WebserviceEventArgs e)
		{
			// Unsubscribes on the first execution, so the header updates once per LoadHeaderData
			// subscription.
			var webservice = sender as CmsWebservice;
			if (webservice != null)
			{
				webservice.Executed -= OnHeaderWebserviceExecuted;
				UpdateHeaderFromWebservice(webservice);
			}
		}

		/// <summary>
		/// Binds the header to the result of the header webservice.
		/// </summary>
		/// <param name="webservice">Webservice.</param>
		protected virtual void UpdateHeaderFromWebservice(CmsWebservice webservice)
		{
			if (webservice == null)
				return;

			var result = webservice.Result;

			if (result == null)
				return;

			// Uses the first record of the result property named by the configured Guid, and binds
			// it on the UI thread.
			var propertyId = ValueParser.ToNullableGuid(this[StringTable.Get(252309)]);

			if (propertyId.HasValue && _headerDescription != null)
			{
				var content = result.GetProperty(propertyId.Value.ToString()) as ContentSet;

				if (content != null)
				{
					Dispatch.OnUiThread(() => _headerDescription.Bind(content.First, false));
				}
			}
		}

		internal ListPageViewController GetView(DataListView view)
		{
			// Returns null when no view of that type was built.
			return _views.FirstOrDefault(i => i.ViewType == view);
		}

		/// <summary>
		/// Indicates whether the data is outdated after the page has been deactivated.
		/// </summary>
		protected bool NeedsRefresh
		{
			get
			{
				var webservice = Webservice;

				// All conditions must hold: a webservice, a deactivation, and a provider updated
				// at least once but more than five minutes ago. For example, a last update six
				// minutes ago gives true unless the cache is already updating that webservice.
				if (webservice != null
					&& _wasDeactivated
					&& _dataProvider != null
					&& _dataProvider.LastUpdated != DateTime.MinValue
					&& _dataProvider.LastUpdated.AddMinutes(5d) < DateTime.Now)
				{
					return !AppState.Services.WebserviceCache.IsUpdating(webservice);
				}

				return false;
			}
		}

		/// <summary>
		/// Builds the header and footer templates.
		/// </summary>
		/// <returns><c>true</c> if there is a header or footer.</returns>
		protected virtual bool BuildHeaderFooter()
		{
			// Already built templates return true at once. UpdateConfiguration and CreateScope can
			// both call this without building twice.
			if (_headerDescription != null || _footerDescription != null)
			{
				return true;
			}

			var expression = this[StringTable.Get(252362)];

			// With no header expression but parent display on, the header is formatted from the
			// nearest parent list page's template value.
			if (string.IsNullOrEmpty(expression) && ShowParentItemInHeader)
			{
				var parent = ItemFactory.FindParent(ApplicationItem, typeof(CMSListPage), false);
				if (parent != null)
				{
					expression = string.Format(StringTable.Get(252391), parent[StringTable.Get(17423)]);
				}
			}

			var headerDefinition = string.IsNullOrEmpty(expression) ? null : TemplateElement.Parse(expression);

			expression = this[StringTable.Get(252569)];
			var footerDefinition = string.IsNullOrEmpty(expression) ? null : TemplateElement.Parse(expression);

			if (headerDefinition != null || footerDefinition != null)
			{
				// Both templates are bound to the page's binding context right after creation.
				CreateHeaderAndFooter(headerDefinition, footerDefinition);

				var bindingContext = ((ITemplatePage)this).BindingContext;

				if (_headerDescription != null)
				{
					_headerDescription.Bind(bindingContext, false);
				}

				if (_footerDescription != null)
				{
					_footerDescription.Bind(bindingContext, false);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Creates the configured views and selects the default one.
		/// </summary>
		private void BuildViews()
		{
			// Only separators in the view setting can leave ActiveViews empty. A list view is
			// still built.
			if (ActiveViews.Count == 0)
			{
				BuildListView();
				_activeView = _views.FirstOrDefault(i => i.ViewType == DataListView.List);
				UpdateViewSwitchButton();
				return;
			}

			// Views are built in ActiveViews order. List and any type not handled below build a
			// list view.
			foreach (var viewType in ActiveViews)
			{
				switch (viewType)
				{
					case DataListView.Map:
						BuildMapView();
						break;

					case DataListView.Graph:
						BuildGraphView();
						break;

					case DataListView.CoverFlow:
						BuildCoverFlowView();
						break;

					case DataListView.JavaScript:
						BuildJavaScriptView();
						break;

					case DataListView.Pager:
						BuildPagerView();
						break;

					default:
						BuildListView();
						break;
				}
			}

			// The configured default view wins. Otherwise the first built view is active.
			_activeView = _views.FirstOrDefault(IsDefaultView) ?? _views.FirstOrDefault();
			UpdateViewSwitchButton();
		}

		private CmsWebservice FindWebservice(Guid webserviceId)
		{
			if (Guid.Empty == webserviceId)
			{
				return null;
			}

			// The application comes from the service locator. When it is missing, the lookup is
			// logged and null is returned.
			Pelvedor.ApplicationInfo application = ServiceLocator.Instance.Get<IApplicationInfoService>().Application;
			if (application != null)
			{
				return application.Webservices.FirstOrDefault(ws => ws.Id == webserviceId);
			}

			Logger.Debug(StringTable.Get(252598), webserviceId);
			return null;
		}

		/// <summary>
		/// Builds the header with webservice parameters or the search view.
		/// </summary>
		protected virtual void BuildHeaderView()
		{
			// Runs at most once per header. LoadActiveView calls this after every load.
			if (HasHeaderView)
			{
				return;
			}

			var webservice = FindWebservice(ValueParser.ToGuid(this[StringTable.Get(199466)]));

			// Searchable webservice parameters take precedence over configured search fields.
			if (webservice != null)
			{
				var searchableParameters = webservice.InputParameters.Where(p => p.IsSearchable).ToList();
				if (searchableParameters.Count > 0)
				{
					BuildParameterHeader(webservice, searchableParameters);
					return;
				}
			}

			// && binds tighter than ||, so this returns when search is disabled or both field
			// lists are empty.
			if (!IsSearchEnabled || string.IsNullOrEmpty(SearchFields) && string.IsNullOrEmpty(SearchLookupFields))
			{
				return;
			}

			var fields = SearchFields.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			var prefix = StringTable.Get(578828);

			// Fields carrying the prefix name webservice input parameters, matched
			// case-insensitively after the prefix is cut. With no match, the plain search view is
			// used.
			if (fields.Any(f => f.Trim().StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) && webservice != null)
			{
				var parameterNames = fields
					.Select(f => f.Trim())
					.Select(f => f.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0 ? f.Substring(prefix.Length) : f)
					.ToList();

				var parameters = webservice.InputParameters
					.Where(p => parameterNames.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
					.ToList();

				if (parameters != null && parameters.Count > 0)
				{
					BuildParameterHeader(webservice, parameters);
					return;
				}
			}

			ShowSearchView();
		}

		protected override void ToggleFavorites()
		{
			// Flips favorites-only mode. The reload happens even without a provider.
			if (DataProvider != null)
			{
				DataProvider.ShowOnlyFavorites = !DataProvider.ShowOnlyFavorites;
				UpdateFavoriteButtons();
			}

			ScheduleLoad();
		}

		protected override T CreateDataProvider<T>()
		{
			T provider = base.CreateDataProvider<T>();
			var cmsProvider = (object)provider as CmsDataProvider;

			if (cmsProvider != null)
			{
				cmsProvider.ApplicationItem = ApplicationItem;
				// ApplyIndexGrouping runs after ApplyHeaderGrouping, so where both set
				// GroupByExpression the later one wins.
				ApplySortFields(cmsProvider, ApplicationItem);
				ApplyHeaderGrouping(cmsProvider, ApplicationItem);
				ApplyIndexGrouping(cmsProvider, ApplicationItem);
				_dataProvider = cmsProvider;
			}

			return provider;
		}

		private ListPageViewController GetNextView()
		{
			// Returns null when nothing is active. A single view returns itself.
			if (_activeView == null || _views.Count < 1)
			{
				Logger.Info(StringTable.Get(252681));
				return null;
			}

			if (_views.Count == 1)
			{
				return _activeView;
			}

			// Steps forward and wraps around. With three views and index 2 active, index 0 is
			// next.
			var index = _views.IndexOf(_activeView);
			if (index < _views.Count - 1)
			{
				return _views[index + 1];
			}

			return _views[0];
		}

		private void Reload()
		{
			ScheduleLoad();
		}

		/// <summary>
		/// Loads the active view in the background unless a load is already queued.
		/// </summary>
		protected Task ScheduleLoad()
		{
			// Returns null while a load is queued, so callers must check the result before using
			// it.
			if (_updating)
			{
				return null;
			}

			_updating = true;

			// _updating is cleared when LoadActiveView starts, not when it ends, so a request
			// during a running load queues one more.
			var task = Task.Run(() => LoadActiveView());
			task.ConfigureAwait(false);
			return task;
		}

		/// <summary>
		/// Indicates whether the webservice data needs to be updated.
		/// </summary>
		protected virtual bool ShouldUpdate()
		{
			var webservice = Webservice;

			// RefreshOnOpen always forces an update.
			if (webservice != null && webservice.RefreshOnOpen)
			{
				return true;
			}

			// Intervals of five seconds or less are ignored. With a 60 s interval and a last
			// update 90 s ago, the result is true.
			if (webservice != null
				&& webservice.RefreshInterval.HasValue
				&& webservice.RefreshInterval.Value.TotalSeconds > 5d
				&& (DateTime.Now - AppState.Services.WebserviceCache.GetLastUpdate(webservice)).TotalSeconds > webservice.RefreshInterval.Value.TotalSeconds)
			{
				return true;
			}

			// Parameter-bound inputs force an update, unless an ancestor uses the same provider id
			// or a live view session is active.
			if (!ItemHelper.AnyParent(ApplicationItem, MatchDataProvider) && webservice != null)
			{
				if (webservice.InputParameters.Any(p => p.IsParameterBound))
				{
					return !AppState.InLiveviewSession;
				}
			}

			return false;
		}

		internal override void ProcessOnResume()
		{
			base.ProcessOnResume();
		}

		#region Events

		void OnLoadFailed(object sender)
		{
			// Logs the exception when one was passed, then retries with a reload.
			var exception = sender as Exception;
			if (exception != null)
			{
				Logger.Warning(exception);
			}

			ScheduleLoad();
		}

		void OnSearchChanged(string value)
		{
			ScheduleLoad();
		}

		private void OnDataChanged()
		{
			ScheduleLoad();
		}

		protected override void OnListAppended(ICollection<Pelvedor.CMSListContent> records)
		{
			base.OnListAppended(records);

			ScheduleLoad();
		}
		#endregion

		/// <summary>
		/// Shows the next view and updates the view switch button.
		/// </summary>
		protected void SwitchToNextView()
		{
			// After the switch, the button icon is set to the view that would come next.
			var nextView = GetNextView();

			if (nextView != null)
			{
				var previousView = _activeView;
				_activeView = nextView;
				DisplayActiveView(previousView);

				var followingView = GetNextView();
				if (followingView != null)
				{
					ShowViewSwitchButton(true, followingView.ViewType);
				}
			}
		}

		private void UpdateViewSwitchButton()
		{
			// With more than one view, the button shows the next view's icon. Otherwise it is
			// hidden.
			if (_views.Count > 1)
			{
				var nextView = GetNextView();
				if (!nextView.IsNullOrDisposed())
				{
					ShowViewSwitchButton(true, nextView.ViewType);
					return;
				}
			}

			ShowViewSwitchButton(false, DataListView.List);
		}

		protected string BuildAlertText()
		{
			// Each pattern match is replaced by the favorite records rendered through its "text"
			// group. A literal marker is then removed.
			var html = Regex.Replace(this[StringTable.Get(252758)], StringTable.Get(252775), FormatFavorites);

			if (html == null)
			{
				html = string.Empty;
			}

			return html.Replace("#disorder#", "");
		}

		#endregion

		#region Views

		/// <summary>
		/// Builds the map view.
		/// </summary>
		private void BuildMapView()
		{
			// RetainInstance keeps these fragment controllers across configuration changes.
			_views.Add(new ListPageMapView(DataProvider) {
				RetainInstance = true
			});
		}

		/// <summary>
		/// Build list view configuration.
		/// </summary>
		private void BuildListView()
		{
			// Header and footer may still be null here. CreateHeaderAndFooter assigns them to the
			// active list view later.
			var listView = new ListPageView(DataProvider, _headerDescription, _footerDescription) {
				TemplatePropertyName = StringTable.Get(17423)
			};
			listView.TemplateName = TemplateName;
			listView.RetainInstance = true;
			listView.TopImage = AddTopAudioButton();

			// The indexer is enabled by either boolean key of the multi-key lookup, or by a
			// configured index or header field.
			listView.IsIndexerEnabled = ValueParser.ToBool(this[new[] { StringTable.Get(252894), StringTable.Get(252927) }])
				|| !string.IsNullOrWhiteSpace(this[StringTable.Get(252950)])
				|| !string.IsNullOrWhiteSpace(this[StringTable.Get(252971)]);

			_views.Add(listView);
		}

		private void BuildGraphView()
		{
			_views.Add(new ListPageGraphView(DataProvider) {
				RetainInstance = true
			});
		}

		private void BuildCoverFlowView()
		{
			_views.Add(new ListPageCoverFlowView(DataProvider) {
				RetainInstance = true,
				TemplateName = TemplateName
			});
		}

		private void BuildJavaScriptView()
		{
			_views.Add(new ListPageWebView(DataProvider) {
				RetainInstance = true
			});
		}

		private void BuildPagerView()
		{
			_views.Add(new PagerController(DataProvider) {
				RetainInstance = true,
				TemplatePropertyName = StringTable.Get(17423)
			});
		}
		#endregion

		private void CreateHeaderAndFooter(TemplateDefinition header, TemplateDefinition footer)
		{
			var page = (ITemplatePage)this;

			if (header != null)
			{
				// Templates are built against the page's context and binding context. Only an
				// active list view receives them directly.
				_headerDescription = TemplateBuilder.Build(header, page.Context, null, page.BindingContext, this);

				if (_activeView is ListPageView)
				{
					(_activeView as ListPageView).HeaderTemplate = _headerDescription;
				}
			}

			if (footer != null)
			{
				_footerDescription = TemplateBuilder.Build(footer, page.Context, null, page.BindingContext, this);

				if (_activeView is ListPageView)
				{
					(_activeView as ListPageView).FooterTemplate = _footerDescription;
				}
			}
		}

		/// <summary>
		/// Passes a single item on to the listeners of the content selected event.
		/// </summary>
		/// <param name="content">Content.</param>
		private void SelectSingleItem(Pelvedor.CMSListContent content)
		{
			try
			{
				// Any failure while building the item is only logged.
				var item = this.GetSubitem(content, null);

				if (item != null)
				{
					item = Dispatch.PreparePage(item);
					// The detail item takes this page's tint color.
					item.Style.TintColor = ApplicationItem.Style.TintColor;

					try
					{
						// If a listener throws, the page reloads its list instead.
						Helpers.Raise(OnCmsContentSelected, this, () => new CmsProductSelectedEventArgs(ApplicationItem, item));
					}
					catch
					{
						ScheduleLoad();
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		private void ShowSearchView()
		{
			// Search needs loaded content. Until then this logs and returns, and LoadActiveView
			// tries again after loading.
			if (DataProvider.Content == null || _headerView != null)
			{
				Logger.Warning(StringTable.Get(252994));
				return;
			}

			Dispatch.OnUiThread(BuildSearchView);
		}

		/// <summary>
		/// Builds a header that passes its value to the webservice parameter.
		/// </summary>
		/// <param name="webservice">Webservice.</param>
		/// <param name="parameters">Parameters.</param>
		private void BuildParameterHeader(CmsWebservice webservice, List<WSInputParameter> parameters)
		{
			// Only the first parameter is bound. Its value, or else its default, fills the header,
			// and each change runs the webservice again.
			if (parameters.Count > 0)
			{
				_headerView = new FilterHeaderView(((ITemplatePage)this).Context, ApplicationItem.Style);

				var headerView = _headerView;
				object value = parameters.FirstOrDefault().Value;
				if (value == null)
				{
					value = parameters.FirstOrDefault().DefaultValue;
				}

				headerView.Value = ValueParser.ToText(value);
				_headerView.Binding.ParameterBinding = parameters.FirstOrDefault();
				_headerView.ValueChanged += () => { webservice.Execute(); };
			}

			ShowHeaderView(_headerView);
		}

		private void DisplayActiveView(ListPageViewController previousView)
		{
			// Displays only when the active view changed and the page still exists.
			if (_displayedView != _activeView)
			{
				if (!this.IsNullOrDisposed())
				{
					_displayedView = _activeView;
					_activeView.DisplayAt(this, 2131493062, -1, -1, false, null);
				}
			}
		}

		private void ShowViewSwitchButton(bool visible, DataListView viewType)
		{
			// A disposed button is left untouched.
			if (toolbarButton.IsDisposed())
			{
				return;
			}

			if (visible)
			{
				// The icon is tinted 80% black. A missing icon keeps the previous image.
				var icon = GetViewIcon(viewType, Color.Black.WithAlpha(0.8f));
				if (!icon.IsNullOrDisposed())
				{
					toolbarButton.SetImageDrawable(icon);
				}

				toolbarButton.Visibility = ViewStates.Visible;
				return;
			}

			toolbarButton.Visibility = ViewStates.Gone;
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			// The theme is passed to every built view, not just the active one.
			foreach (var view in _views)
			{
				view.ApplyTheme();
			}
		}

		public bool CanEditContent
		{
			get
			{
				// True when some view supports editing and the item has children to open.
				if (_views != null
					&& _views.Any(view => view is ISendsCoverflowViewEditingEvents && (view as ISendsCoverflowViewEditingEvents).CanEditContent))
				{
					return ApplicationItem.Children.Count > 0;
				}

				return false;
			}
		}

		public bool IsEditingEnabled
		{
			get
			{
				return _editingEnabled;
			}
			set
			{
				// The new value is pushed to every view that supports editing.
				_editingEnabled = value;

				foreach (var view in _views)
				{
					if (view is ISendsCoverflowViewEditingEvents)
					{
						(view as ISendsCoverflowViewEditingEvents).IsEditingEnabled = value;
					}
				}
			}
		}

		internal static void ApplyHeaderGrouping(CmsDataProvider provider, AppItem item)
		{
			Guard.NotNull(StringTable.Get(253099), provider);
			Guard.NotNull(StringTable.Get(107314), item);

			var field = item[StringTable.Get(252971)];

			if (string.IsNullOrEmpty(field))
			{
				return;
			}

			// Records are grouped by normalized field text. Null or empty values fall under a
			// localized default label.
			provider.GroupByExpression = content =>
			{
				var value = ValueParser.ToText(content.GetValue(field)) ?? Localization.Texts[StringTable.Get(304305)];

				if (string.IsNullOrEmpty(value))
				{
					value = Localization.Texts[StringTable.Get(304305)];
				}

				return TextHelper.Normalize(value);
			};
		}

		internal static void ApplyIndexGrouping(CmsDataProvider provider, AppItem item)
		{
			Guard.NotNull(StringTable.Get(253099), provider);
			Guard.NotNull(StringTable.Get(107314), item);

			// The distinct field is set even when no grouping applies.
			provider.DistinctField = item[StringTable.Get(253126)];

			var grouped = ValueParser.ToBool(item[StringTable.Get(252927)])
				|| !string.IsNullOrEmpty(item[StringTable.Get(252971)])
				|| !string.IsNullOrEmpty(item[StringTable.Get(252950)]);

			if (grouped)
			{
				// The index field is preferred over the header field.
				var field = StringHelper.IfEmpty(item[StringTable.Get(252950)], item[StringTable.Get(252971)]);

				if (string.IsNullOrEmpty(field))
				{
					Logger.Warning(StringTable.Get(253153));
					return;
				}

				// An empty alphabetical setting falls back to a fixed default.
				var alphabetically = ValueParser.ToBool(StringHelper.IfEmpty(item[StringTable.Get(253248)], StringTable.Get(15060)));

				provider.GroupByExpression = content =>
				{
					var rawValue = content.GetValue(field);
					// List values group under an empty key. Alphabetical mode groups by index
					// letter instead of full text.
					var value = rawValue is List<object> ? string.Empty : ValueParser.ToText(rawValue);

					if (!alphabetically)
					{
						return value;
					}

					return ListPageView.GetIndexLetter(value);
				};
			}
		}

		internal static void ApplySortFields(CmsDataProvider provider, AppItem item)
		{
			Guard.NotNull(StringTable.Get(253099), provider);
			Guard.NotNull(StringTable.Get(107314), item);

			// Sort fields are split on semicolons and on a second separator, and empty entries are
			// dropped.
			var fields = StringHelper.IfEmpty(item[StringTable.Get(67861)], string.Empty)
				.Split(new[] { ";", StringTable.Get(4046) }, StringSplitOptions.RemoveEmptyEntries);

			provider.SetSortFields(fields);
		}

		private static void ShowFirstItem(CMSListPage page, ItemArguments args, bool runScript)
		{
			var groups = page.DataProvider.GetGroupedContent();
			// Takes the first record across all groups in order.
			var first = groups.SelectMany(group => group.ToList()).FirstOrDefault();

			if (first != null)
			{
				page.ShowDetail(first, args, runScript);
			}
		}

		internal override Pelvedor.Scripting.Scope CreateScope()
		{
			// Builds the templates if needed. The template scope wraps the footer template only.
			if (BuildHeaderFooter())
			{
				return new TemplateScope(base.CreateScope(), _footerDescription);
			}

			return base.CreateScope();
		}

		/// <summary>
		/// Loads the data into the active view first and then into the other views.
		/// </summary>
		private void LoadActiveView()
		{
			try
			{
				// Cleared first, so ScheduleLoad can queue the next load while this one runs.
				_updating = false;

				var firstLoad = false;
				if (!_updated)
				{
					_updated = true;
					firstLoad = true;
				}

				var updatedData = DataProvider.GetGroupedContent();

				// Only the first load skips the list. That load must not be in favorites-only
				// mode, the option must be on, and a non-client child must exist.
				if (firstLoad
					&& !DataProvider.ShowOnlyFavorites
					&& SkipListWithOneItem
					&& ApplicationItem.Children.Where(o => !o.IsClientOnly).Count() > 0)
				{
					if (updatedData != null)
					{
						var records = updatedData.SelectMany(group => group.ToList()).ToList();
						// Exactly one record opens it directly, and no view is loaded.
						if (records.Count == 1)
						{
							SelectSingleItem(records.First());
							return;
						}
					}
					else
					{
						// Missing data resets the first-load flag so the next load checks again.
						_updated = false;
					}
				}

				// A local copy is used so the active view loads first and is not loaded a second
				// time below.
				var activeView = _activeView;

				if (activeView != null)
				{
					_activeView.LoadData(updatedData);
				}

				foreach (var view in _views)
				{
					if (view != activeView)
					{
						view.LoadData(updatedData);
					}
				}

				// Header creation is retried on the UI thread now that content exists, which
				// ShowSearchView needs.
				Dispatch.OnUiThread(BuildHeaderView, this);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		private bool MatchDataProvider(AppItem item)
		{
			// Case-insensitive comparison of the same provider key on both items.
			return string.Equals(this[StringTable.Get(199466)], item[StringTable.Get(199466)], StringComparison.OrdinalIgnoreCase);
		}

		string FormatFavorites(Match match)
		{
			// No provider or content gives an empty string, so the match disappears from the text.
			if (DataProvider == null || DataProvider.Content == null)
				return string.Empty;

			var template = new TextTemplate(match.Groups["text"].Value);
			var sb = new StringBuilder();

			using (var c = DataProvider.Content.Where(e => e.IsFavorite).GetEnumerator())
			{
				while (c.MoveNext())
				{
					var record = c.Current;

					// Each favorite record is formatted with the template and the results are
					// joined without separators.
					sb.Append(template.Format(record));
				}
			}

			return sb.ToString();
		}

		void BuildSearchView()
		{
			try
			{
				// Runs later on the UI thread, when the page may already be gone.
				if (this.IsNullOrDisposed())
				{
					return;
				}

				UpdateViewSwitchButton();

				var searchView = new SearchHeaderView(((ITemplatePage)this).Context, ApplicationItem.Style);
				searchView.ItemSelected += OnSearchItemSelected;
				searchView.SearchChanged += OnSearchChanged;

				// The search filter covers the provider's content using both semicolon-separated
				// field lists.
				_dataProvider.SearchFilter = searchView.CreateFilter(
					_dataProvider.Content,
					SearchFields.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries),
					SearchLookupFields.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries));

				ShowHeaderView(searchView);
			}
			catch (Exception ex)
			{
				// Failures are reported through the debug helper instead of being thrown.
				AndroidExtensions.Debug(ex, null, true, false);
			}
		}

		private void OnSearchItemSelected(AppItem item)
		{
			Dispatch.OpenPage(item, new Action<ITemplatePage>(OnSearchPageOpened));
		}
	}

	#pragma warning restore
}
