/*
 * Runs an Android data-list widget. It reads keyed settings from its item definition, builds one
 * display control per supported view mode (list, map, graph, coverflow, JavaScript or pager), and
 * feeds all of them grouped rows from a single shared DataListViewProvider. On first appearance it
 * builds the controls, shows the focused one and starts a load; later appearances either force a
 * provider reload or just regroup the existing rows. Refreshes run on a background task guarded by
 * isLoadQueued, then rebuild the search or filter panel on the UI thread. Selecting a row turns it
 * into a child item definition that opens a detail template. Favorites and mail action-bar buttons
 * are removed and re-added around appearance, keeping their menu positions.
 */
using CollectionExtensions = Pelvedor.ListExtenstions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using RR;
using Pelvedor.IoC;
namespace A
{
	[WidgetAlias("Lijst")]
	[WidgetAlias("DataList")]
	[DataWidget("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	[WidgetAlias("Lijst", 1)]
	internal partial class DataListController : DataLoadController<CMSListContent>, IWidgetController, IActionBarController, IDataListWidget, IOptionalDatalistFunctions
	{
		/// <summary>
		/// Raised by OpenSingleItem with a cloned target definition when the first refresh finds
		/// exactly one row, so a host can open it directly instead of showing the list.
		/// </summary>
		public event EventHandler<ItemSelectedEventArgs> SingleItemSelected;

		/// <summary>
		/// Set by ShowSearchPanel or LoadTemplateSearchParameterObject. Once it is non-null,
		/// LoadServiceLookup returns early and LoadFilterPanel refuses to run, so repeated
		/// refreshes do not add a second panel.
		/// </summary>
		private SearchParameterPanel searchPanel;
		private Android.Widget.ImageButton ViewModeButton;
		private View mailButton;
		/// <summary>
		/// Makes OnAppearing build the view controls and start the first load only once per
		/// controller instance.
		/// </summary>
		private bool isInitialized;
		/// <summary>
		/// Keeps AttachEvents and DetachEvents idempotent, so repeated appear calls do not
		/// subscribe the same handlers twice.
		/// </summary>
		private bool eventsAttached;
		/// <summary>
		/// The control currently placed in the content container. It is compared with
		/// focusedControl so DisplayAt runs only when focus has actually moved.
		/// </summary>
		private AbsDataListControl displayedControl;
		private bool showActiveFavoritesButton;
		private bool showMailButton;
		private bool showInactiveFavoritesButton;

		internal const string ColumnsKey = "Columns";
		internal const string ShowParentItemInHeaderKey = "ShowParentItemInHeader";
		internal const string HeaderTemplateKey = "HeaderTemplate";
		internal const string HeaderDataProviderIdKey = "Header_DataProviderId";
		internal const string HeaderDataProviderTableIdKey = "Header_DataProviderTableId";
		internal const string ItemTemplateKey = "ItemTemplate";
		internal const string SortFieldsKey = "SortFields";
		internal const string DistinctFieldKey = "DistinctField";
		internal const string GroupAlphabeticallyKey = "GroupAlphabetically";
		internal const string IndexFieldKey = "IndexField";
		internal const string HeaderFieldKey = "HeaderField";
		internal const string EmptyTextKey = "EmptyText";
		internal const string DataTableIdKey = "DataTableId";
		internal const string FilterExpressionKey = "FilterExpression";
		internal const string SearchFieldsKey = "SearchFields";
		internal const string SearchLookupFieldsKey = "SearchLookupFields";
		internal const string IsListViewEnabledKey = "IsListViewEnabled";
		internal const string IsMapViewEnabledKey = "IsMapViewEnabled";
		internal const string PinFieldKey = "PinField";
		internal const string IsCoverFlowViewEnabledKey = "IsCoverFlowViewEnabled";
		internal const string CoverflowTitleFieldKey = "Coverflow_TitleField";
		internal const string CoverflowImageFieldKey = "Coverflow_ImageField";
		internal const string DefaultViewKey = "DefaultView";
		internal const string EnableFeaturedItemsKey = "EnableFeaturedItems";
		internal const string FeaturedItemsTemplateKey = "FeaturedItemsTemplate";
		internal const string FeaturedItemsFilterKey = "FeaturedItemsFilter";
		internal const string SkipListWithOneItemKey = "SkipListWithOneItem";
		internal const string TemplateLayoutKey = "TemplateLayout";
		internal const string DetailTemplateKey = "DetailTemplate";

		/// <summary>
		/// The control the user sees. CreateViewControls sets it to the default-view control, or
		/// else the first one; ChangeViewmodetransactionClick advances it through
		/// displayableListControls.
		/// </summary>
		protected AbsDataListControl focusedControl;
		private DataListViewProvider dataProvider;
		private List<Pelvedor.Environment.DataListView> supportedViewModes;
		/// <summary>
		/// Becomes true on the first RefreshResults so the single-item auto-open check runs once.
		/// It is reset to false when grouping returned null, so the check is retried on the next
		/// refresh.
		/// </summary>
		private bool hasAlreadyBeenLoaded;
		/// <summary>
		/// Set by OnDataChanged and read by ShouldReloadData. Nothing in this class clears it.
		/// </summary>
		private bool dataChanged;
		/// <summary>
		/// Set by ReloadResults and cleared at the start of RefreshResults. While it is set,
		/// further ReloadResults calls return null instead of queuing another background refresh.
		/// </summary>
		private bool isLoadQueued;
		protected TemplateView templateItem;
		protected TemplateView parentTemplateItem;
		protected Action<CMSListContent> SelectListItem;
		protected Func<CMSListContent, bool> FilterFunc;
		private bool enableOptionalFunctions;
		/// <summary>
		/// Minus one means no remembered position. ClearButtonMenuItems stores where a removed
		/// button sat, and ConfigureButtons passes that index back so the button reappears at the
		/// same place.
		/// </summary>
		private int favoritesMenuIndex = -1;
		private int mailMenuIndex = -1;

		/// <summary>
		/// One control per configured view mode, in the order of SupportedViewModes. This order is
		/// also the cycle order of the view-mode button.
		/// </summary>
		private readonly List<AbsDataListControl> displayableListControls = new List<AbsDataListControl>();


		/// <summary>
		/// Constructor used when the Java runtime recreates the managed wrapper; it only hands the
		/// handle to the base class.
		/// </summary>
		protected DataListController( IntPtr javaReference, JniHandleOwnership transfer ) : base( javaReference, transfer ) {
		}

		protected bool HasSearchPanel {
			get {
				return searchPanel != null;
			}
		}

		internal override bool IsCacheable {
			get {
				return false;
			}
		}


		/// <summary>
		/// The first call initializes the controls and starts loading. Later calls either force a
		/// provider reload, when ShouldReloadData allows it, or regroup the rows already loaded.
		/// </summary>
		public override void OnAppearing() {
			base.OnAppearing();
			// Subscribed before any load starts, so completion or failure events can hide the
			// activity indicator shown below.
			AttachEvents();
			if ( !this.isInitialized ) {
				this.isInitialized = true;
				this.InitializeViewControls();
				// The view-mode button gets a right margin of 10 only when no map control is among
				// the displayable controls.
				if ( !this.displayableListControls.Any( c => c.GetType() == typeof( MapFragmentControl ) ) ) {
					var button = AndroidExtensions.SetRightMargin( ViewModeButton, 10 );
				}
				if ( displayedControl != this.focusedControl ) {
					displayedControl = this.focusedControl;
					var shownControl = AndroidExtensions.DisplayAt( this.focusedControl, this, 2131493062, -1, -1, false, null );
				}
				ShowActivityIndicator( null );
				// ShouldLoadDataProvider decides whether the provider fetches from its webservice
				// again or can reuse existing data.
				var loadTask = this.LoadDataAsync<object>( null, this.ShouldLoadDataProvider() ).ConfigureAwait( false );
			} else if ( ShouldReloadData ) {
				this.DataProvider.LoadData( true );
			} else {
				var task = ReloadResults();
			}
			// Runs on every appearance because OnDisappearing removed the buttons.
			this.ConfigureButtons();
		}

		public override void OnDisappearing() {
			// ClearButtonMenuItems does nothing unless IsShown holds, so it runs before the base
			// call.
			this.ClearButtonMenuItems();
			DetachEvents();
			HideActivityIndicator();
			base.OnDisappearing();
		}

		internal override void OnLoadCompleted() {
			base.OnLoadCompleted();
			HideActivityIndicator();
		}

		/// <summary>
		/// Existing buttons are cleared first so appearing twice does not duplicate them.
		/// UpdateButtonState keeps at most one of the two favorite flags set, so only the active or
		/// the inactive favorites button is added. Whenever a favorites button is added, the info
		/// button is removed. The icon size of 34 is converted to pixels.
		/// </summary>
		private void ConfigureButtons() {
			if ( !IsShown || AndroidExtensions.IsInvalid( this.AMActionBar ) ) {
				return;
			}
			this.ClearButtonMenuItems();
			if ( this.showActiveFavoritesButton ) {
				this.FavoritesTransaction = AndroidExtensions.WithIconSize( this.AMActionBar.AddButtonOfType( Pelvedor.DWButtonType.FavoriteActive, Favorites, 34, favoritesMenuIndex ), AndroidExtensions.ToPixels( 34 ) );
				this.AMActionBar.RemoveInfoButton();
			} else if ( this.showInactiveFavoritesButton ) {
				this.FavoritesTransaction = AndroidExtensions.WithIconSize( this.AMActionBar.AddButtonOfType( Pelvedor.DWButtonType.FavoriteInactive, Favorites, 34, favoritesMenuIndex ), AndroidExtensions.ToPixels( 34 ) );
				this.AMActionBar.RemoveInfoButton();
			}
			if ( this.showMailButton ) {
				this.mailButton = this.AMActionBar.AddButtonOfType( Pelvedor.DWButtonType.MailButton, MailFavorites, 34, mailMenuIndex );
			}
		}

		/// <summary>
		/// Removes the add button of the current ApplicationDefinitionController as well as this
		/// widget's own buttons.
		/// </summary>
		private void ClearButtonMenuItems() {
			if ( !IsShown || AndroidExtensions.IsInvalid( this.AMActionBar ) ) {
				return;
			}
			var adc				= PageController.Instance.CurrentController as ApplicationDefinitionController;
			if ( adc != null ) {
				adc.RemoveAddButton();
			}
			if ( FavoritesTransaction != null ) {
				// Both favorite button types are removed because either may be present. The larger
				// of the two returned values is passed on, with the previously stored index as the
				// alternative.
				favoritesMenuIndex = EventUtilities.ValidIndexOr( Math.Max( AMActionBar.RemoveButtonOfType( Pelvedor.DWButtonType.FavoriteActive ), this.AMActionBar.RemoveButtonOfType( Pelvedor.DWButtonType.FavoriteInactive ) ), favoritesMenuIndex );
			}
			if ( mailButton != null ) {
				mailMenuIndex = EventUtilities.ValidIndexOr( this.AMActionBar.RemoveButtonOfType( Pelvedor.DWButtonType.MailButton ), mailMenuIndex );
			}
		}

		/// <summary>
		/// Header templates run script expressions, so they are given the controller's new script
		/// whenever it changes.
		/// </summary>
		protected override void OnScriptChanged() {
			base.OnScriptChanged();
			if ( this.parentTemplateItem != null ) {
				this.parentTemplateItem.Script = Script;
			}
			if ( this.templateItem != null ) {
				this.templateItem.Script = Script;
			}
		}

		/// <summary>
		/// Does nothing until the view is loaded. Exactly one of the active and inactive favorite
		/// flags is set, following ShowOnlyFavorites. The buttons are rebuilt only while the widget
		/// is shown.
		/// </summary>
		protected override void UpdateButtonState() {
			if ( !IsViewLoaded ) {
				return;
			}
			this.showActiveFavoritesButton = this.DataProvider.ShowOnlyFavorites;
			showInactiveFavoritesButton = !this.DataProvider.ShowOnlyFavorites;
			this.showMailButton = AllowMail;
			if ( IsShown ) {
				this.ConfigureButtons();
			}
		}

		/// <summary>
		/// The HTML body is built from the item template filled with the favorite rows. Recipient,
		/// subject and the remaining argument are passed as empty strings.
		/// </summary>
		private void MailFavorites() {
			string body = MailItemData();
			StartActivity( MailIntentFactory.Create( string.Empty, string.Empty, Android.Text.Html.FromHtml( body ), string.Empty ) );
		}

		private void OnViewModeButtonClick( object sender, EventArgs e ) {
			ChangeViewmodetransactionClick();
		}

		/// <summary>
		/// A null panel is ignored. Otherwise the panel is stored, so later lookups skip panel
		/// creation, and its container is made visible.
		/// </summary>
		private void ShowSearchPanel( SearchParameterPanel panel ) {
			if ( panel == null ) {
				return;
			}
			searchPanel = panel;
			panel.HideSortButton = HideSortButton;
			FrameLayout container = RootView.FindViewById<FrameLayout>( 2131493061 );
			container.AddView( panel );
			container.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Only the List, Map, Graph and CoverFlow modes have icons. Other modes return null, and
		/// UpdateViewModeButton then keeps the previous image. The second color passed to the cache
		/// is the same color faded by 0.45.
		/// </summary>
		private Drawable GetViewModeIcon( Pelvedor.Environment.DataListView viewMode, Color color ) {
			switch ( viewMode ) {
				case Pelvedor.Environment.DataListView.List:
					return DrawableCache.Get( ApplicationItem.Design, 2130837635, color, ColorHelper.Fade( color, 0.45f ) );
				case Pelvedor.Environment.DataListView.Map:
					return DrawableCache.Get( ApplicationItem.Design, 2130837636, color, ColorHelper.Fade( color, 0.45f ) );
				case Pelvedor.Environment.DataListView.Graph:
					return DrawableCache.Get( ApplicationItem.Design, 2130837631, color, ColorHelper.Fade( color, 0.45f ) );
				case Pelvedor.Environment.DataListView.CoverFlow:
					return DrawableCache.Get( ApplicationItem.Design, 2130837630, color, ColorHelper.Fade( color, 0.45f ) );
				default:
					return null;
			}
		}

		/// <summary>
		/// The DataProvider getter creates a provider on first access, so its null check matters
		/// only for overriding getters.
		/// </summary>
		protected void AttachEvents() {
			if ( eventsAttached ) {
				return;
			}
			eventsAttached = true;
			this.LoadFinished += OnLoadFinished;
			LoadFailed += OnLoadFailed;
			if ( this.DataProvider != null ) {
				this.DataProvider.DataLoaded += OnDataLoaded;
				this.DataProvider.ErrorOccurred += OnProcessFinished;
			}
		}

		protected void DetachEvents() {
			if ( !eventsAttached ) {
				return;
			}
			eventsAttached = false;
			this.LoadFinished -= OnLoadFinished;
			LoadFailed -= OnLoadFailed;
			if ( this.DataProvider != null ) {
				this.DataProvider.DataLoaded -= OnDataLoaded;
				this.DataProvider.ErrorOccurred -= OnProcessFinished;
			}
		}

		/// <summary>
		/// This handler and the three that follow all hide the activity indicator, however the load
		/// ends.
		/// </summary>
		private void OnLoadFailed( object sender, EventArgs e ) {
			HideActivityIndicator();
		}

		private void OnLoadFinished( object sender, EventArgs e ) {
			HideActivityIndicator();
		}

		private void OnProcessFinished( object sender ) {
			HideActivityIndicator();
		}

		private void OnDataLoaded() {
			HideActivityIndicator();
		}

		/// <summary>
		/// Stored as a string and parsed with ValueParser.TryToBoolean. Besides the search panel,
		/// it also gates the single-item auto-open in RefreshResults.
		/// </summary>
		internal bool HideSortButton {
			get {
				return ValueParser.TryToBoolean( this[ "HideSortButton" ] );
			}
			set {
				this[ "HideSortButton" ] = value.ToString();
			}
		}

		/// <summary>
		/// True when AllowSetFavorites parses as true, or when either FilterFieldReferences or
		/// PushFilterProperties is not blank. The setter only writes AllowSetFavorites, so setting
		/// false still reads true while a filter setting is present.
		/// </summary>
		internal bool IsFilterable {
			get {
				if ( !ValueParser.TryToBoolean( this[ "AllowSetFavorites" ] ) ) {
					if ( string.IsNullOrWhiteSpace( FilterFieldReferences ) ) {
						return !string.IsNullOrWhiteSpace( PushFilterProperties );
					}
				}
				return true;
			}
			set {
				this[ "AllowSetFavorites" ] = value.ToString();
			}
		}

		internal bool UseParentHeader {
			get {
				return ValueParser.TryToBoolean( this[ "DeferToMasterOnSelectedChild" ] );
			}
			set {
				this[ "DeferToMasterOnSelectedChild" ] = value.ToString();
			}
		}

		/// <summary>
		/// A blank FavoriteNamingField falls back to the localized FavoriteTag text. The setter
		/// also pushes the value into the list and coverflow controls that already exist; controls
		/// created later read this property in their Configure methods.
		/// </summary>
		internal string ItemTemplate {
			get {
				return StringExtensions.IfBlank( this[ "FavoriteNamingField" ], KeyValues.Current[ "FavoriteTag" ] );
			}
			set {
				this[ "FavoriteNamingField" ] = value;
				ListViewFragmentControl		listControl = this.GetViewModeControl( Pelvedor.Environment.DataListView.List ) as ListViewFragmentControl;
				if (listControl	!= null) {
					listControl.Template = value;
				}
				CoverFlowViewControl	coverflowControl = this.GetViewModeControl( Pelvedor.Environment.DataListView.CoverFlow ) as CoverFlowViewControl;
				if (coverflowControl	!= null) {
					coverflowControl.Template = value;
				}
			}
		}

		internal string FavoriteTagName {
			get {
				return StringExtensions.IfBlank( this[ "FavoriteTagName" ], KeyValues.Current[ "FavoriteTag" ] );
			}
		}

		internal string FilterFieldReferences {
			get {
				return this[ "FilterFieldReferences" ];
			}
		}

		internal string PushFilterProperties {
			get {
				return this[ "PushFilterProperties" ];
			}
		}

		internal string SearchFieldNames {
			get {
				return this[ "SearchFields" ];
			}
		}

		internal bool AllowMail {
			get {
				return ValueParser.TryToBoolean( this[ "CMSPerFormFilter" ] );
			}
		}

		/// <summary>
		/// Null when ServiceId does not parse as a Guid; otherwise the result of looking up that
		/// Guid.
		/// </summary>
		internal Webservice Webservice {
			get {
				var wsId = ValueParser.TryToGuid( this.ApplicationItem[ "ServiceId" ] );
				if ( wsId.HasValue ) {
					return ServiceLocator.MitaDex.Webservices.Find( wsId.Value );
				}
				return null;
			}
		}

		/// <summary>
		/// Built lazily. An existing SharedContent is reused if it is a DataListViewProvider.
		/// Otherwise Instantiate creates one, and the override below also stores it here with
		/// search and grouping set up. If neither yields a provider, a bare provider is created
		/// with only ApplicationItem set, without search fields or grouping.
		/// </summary>
		internal virtual DataListViewProvider DataProvider {
			get {
				if ( this.dataProvider == null ) {
					if ( this.SharedContent == null ) {
						this.SharedContent = this.Instantiate<DataProviderBase>();
					}
					this.dataProvider	= this.SharedContent as DataListViewProvider;
					if ( this.dataProvider == null ) {
						this.dataProvider	= new DataListViewProvider { ApplicationItem	= this.ApplicationItem };
						Logging.Message( "Loading new datalist with controlId {0}", this.ApplicationItem.Widget );
					}
				}
				return this.dataProvider;
			}
		}

		/// <summary>
		/// The ViewMode setting is parsed as an integer and cast. Enum.ToObject accepts values with
		/// no named member; such a value matches no control, so CreateViewControls falls back to
		/// the first control.
		/// </summary>
		internal Pelvedor.Environment.DataListView Viewmode {
			get {
				return (Pelvedor.Environment.DataListView) Enum.ToObject( typeof( Pelvedor.Environment.DataListView ), ValueParser.TryToInt( this[ "ViewMode" ] ) );
			}
		}

		/// <summary>
		/// Built once and cached. The Allow*Layout flags add modes in the fixed order List, Map,
		/// Graph, CoverFlow, JavaScript. Pager can be reached only through the AllowLayout
		/// fallback.
		/// </summary>
		internal List<Pelvedor.Environment.DataListView> SupportedViewModes {
			get {
				if ( this.supportedViewModes == null ) {
					List<Pelvedor.Environment.DataListView> dataListViews = CollectionExtensions.AddIf( new List<Pelvedor.Environment.DataListView>(), ValueParser.TryToBoolean( this[ "AllowListLayout" ] ), Pelvedor.Environment.DataListView.List );
					dataListViews = CollectionExtensions.AddIf( dataListViews, ValueParser.TryToBoolean( this[ "AllowMapLayout" ] ), Pelvedor.Environment.DataListView.Map );
					dataListViews = CollectionExtensions.AddIf( dataListViews, ValueParser.TryToBoolean( this[ "AllowGraphLayout" ] ), Pelvedor.Environment.DataListView.Graph );
					dataListViews = CollectionExtensions.AddIf( dataListViews, ValueParser.TryToBoolean( this[ "AllowCoverflowLayout" ] ), Pelvedor.Environment.DataListView.CoverFlow );
					dataListViews = CollectionExtensions.AddIf( dataListViews, ValueParser.TryToBoolean( this[ "AllowJavascriptLayout" ] ), Pelvedor.Environment.DataListView.JavaScript );
					if ( dataListViews.Count > 0 ) {
						this.supportedViewModes = dataListViews;
						return this.supportedViewModes;
					}
					// Backwards compatibility
					var dlvList = StringExtensions.IfBlank( this[ "AllowLayout" ], "List" ).Split( new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries ).Select( c => (Pelvedor.Environment.DataListView ) Enum.Parse( typeof( Pelvedor.Environment.DataListView ) , c ) );
					this.supportedViewModes = dlvList.Distinct().ToList();
				}
				return this.supportedViewModes;
			}
		}

		/// <summary>
		/// Raised when the database datalist row was selected by the user.
		/// </summary>
		/// <param name="obj">Object.</param>
		protected virtual void OnItemSelected( CMSListContent obj ) {
			// Uses no extra arguments and always shows the target.
			this.OnItemSelected( obj, null, true );
		}

		/// <summary>
		/// Raised when an item was selected by the user.
		/// </summary>
		/// <param name="obj">Cmslist content.</param>
		/// <param name="arguments">Arguments.</param>
		/// <param name="show">If set to <c>true</c> show.</param>
		protected virtual void OnItemSelected( CMSListContent obj, ItemArguments arguments, bool show ) {
			// A script with a list OnClick handler sees the row through SelectedItem before the
			// handler runs. The detail template opens afterwards in either case, as long as a
			// target can be built.
			if ( Script != null ) {
				if ( Script.HasEvent( "OnClick", "list" ) ) {
					SelectedItem = obj;
					Script.ExecuteEvent( "OnClick", "list", null, 0 );
				}
			}
			var target = CreateTargetItemInstance( obj, arguments );
			if ( target != null ) {
				var itemInstance = TemplateHelper.Prepare( target, false );
				OpenDetailtemplate( target, show );
			}
		}

		/// <summary>
		/// Creates the target item instance.
		/// </summary>
		/// <returns>The target item instance.</returns>
		/// <param name="value">Value.</param>
		protected virtual ApplicationItemDefinition CreateTargetItemInstance( CMSListContent value, ItemArguments arguments ) {
			// A null row is logged and yields no target.
			if ( value == null ) {
				Logging.Warning("Unable to create a target item instance for null item.");
				return null;
			}
			// Side effects on the widget definition: KeyValue becomes the row name, and
			// client-only children are removed from Children for good.
			ApplicationItem.KeyValue = value.Name;
			var filtered		= ApplicationItem.Children.RemoveAll( c => c.IsClientOnly );
			Type targetType	= null;
			// Zero remaining children means there is nothing to open. One child supplies its own
			// controller type. Several children use GenericItemControllerBase.
			switch (ApplicationItem.Children.Count) {
				case 0:
						return null;
				case 1 :
						targetType	= ApplicationItem.Children.First().ControllerType;
						break;
				default:
						targetType	= typeof( GenericItemControllerBase );
						break;
			}
			// A target needs the loaded content as well as the row.
			if ( DataProvider.LoadedContent == null ) {
				return null;
			}
			var item = TemplateItemExtensions.CreateTemplateInstance( ApplicationItem, DataProvider.LoadedContent, value, targetType );
			if ( item == null ) {
				return null;
			}
			if (arguments != null) {
				// Arguments are copied by key, replacing any value of the same name.
				foreach (var argument in arguments) {
					item.Arguments[argument.Key]	= argument.Value;
				}
			}
			// A list-view target without its own DetailTemplate takes the first CodeObject value
			// found through this widget's definition.
			if (item.ControllerType == typeof(ListViewController)) {
				if (string.IsNullOrWhiteSpace(item["DetailTemplate"])) {
					item["DetailTemplate"]	= ApplicationItemDefinition.GetFirstValue( "CodeObject", ApplicationItem );
				}
			}
			// Passes this widget's inverted background and emphasis colors to the target via
			// GetValueOrAdd.
			var bcc		= DefinitionExtensions.GetValueOrAdd(item, "DataListInvert_BackgroundColor", ApplicationItem["DataListInvert_BackgroundColor"], true);
			var bep		= DefinitionExtensions.GetValueOrAdd(item, "DataListInvert_EmphasizeColor", ApplicationItem["DataListInvert_EmphasizeColor"], true);
			return item;
		}

		/// <summary>
		/// Initializes the view controls.
		/// </summary>
		protected virtual void InitializeViewControls() {
			// Order matters. Controls are created before header templates so CreateHeaderTemplates
			// can attach headers to an existing list control. The single-item service load starts
			// in the background without waiting. Every control gets selection and pull-to-refresh
			// callbacks last, once they all exist.
			FilterFieldSettings.Load( this[ "FilterFieldReferences" ], ApplyTemplate );
			CreateViewControls();
			this.LoadServiceLookup();
			bool hasHeader = this.LoadHeaderTemplates();
			Task singleItemTask = this.DoLoadSingleItem();
			DataChanged += OnDataChanged;
			foreach (var dl in this.displayableListControls) {
				dl.ItemSelected = this.OnItemSelected;
				dl.PullToRefreshHandler = DataLoadedPullToRefreshHandler;
			}
		}

		protected virtual Task LoadDataOrDataService() {
			// Runs the blocking load on a thread-pool thread so the caller is not held for up to
			// 30 seconds.
			return Task.Run( new Action( LoadDataOrDataServiceAndWait ) );
		}

		protected virtual Task DoLoadSingleItem() {
			return Task.Run( new Action( DoLoadSingleItemAndWait ) );
		}

		/// <summary>
		/// Callback help function for updating the binding and loading it after completion.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="response">Response.</param>
		protected virtual void OnWebserviceResponseReceivedLoadAndBind( object sender, WebserviceResponseEventArgs response ) {
			// The handler removes itself, so each subscription binds the response once.
			var ws		= sender as Webservice;
			if ( ws != null ) {
				ws.ResponseReceived -= OnWebserviceResponseReceivedLoadAndBind;
				LoadAndBindDataService( ws );
			}
		}

		/// <summary>
		/// Loads and binds the data service.
		/// </summary>
		protected virtual void LoadAndBindDataService( Webservice webservice ) {
			// Needs a webservice result, a LookupPropertyId that parses as a Guid, and a header
			// template. The first entry of the matching DataCollection property is bound to the
			// header on the UI thread.
			if ( webservice == null ) {
				return;
			}
			var response	= webservice.Result;
			if ( response == null ) {
				return;
			}
			var lookupPropId = ValueParser.TryToGuid( this[ "LookupPropertyId" ] );
			if ( lookupPropId.HasValue && this.templateItem != null ) {
				var lookupProperty = response.GetProperty( lookupPropId.Value.ToString() ) as DataCollection;
				if ( lookupProperty != null ) {
					UiHelper.RunOnUiThread( () => this.templateItem.Bind( lookupProperty.First, false ) );
				}
			}
		}

		internal AbsDataListControl GetViewModeControl( Pelvedor.Environment.DataListView viewMode ) {
			// Returns the first control with the given view type, or null if that mode is not
			// configured.
			return this.displayableListControls.FirstOrDefault( c => c.ViewType == viewMode );
		}

		protected bool ShouldReloadData {
			// True only when a webservice is configured, data changed, content was loaded at some
			// point, the load is more than five minutes old, and the manager does not report the
			// service as cached. For example, loaded at 10:00 and checked at 10:06 passes the age
			// test. DateTime.MinValue means nothing was loaded yet.
			get {
				var webservice = Webservice;
				if ( webservice != null ) {
					if ( this.dataChanged && this.dataProvider != null ) {
						if ( this.dataProvider.LoadedContentTime != DateTime.MinValue ) {
							if ( this.dataProvider.LoadedContentTime.AddMinutes( 5 ) < DateTime.Now ) {
								return !ServiceLocator.Current.WebserviceManager.IsCached( webservice );
							}
						}
					}
				}
				return false;
			}
		}

		protected virtual bool LoadHeaderTemplates() {
			// Templates are built only once; later calls report true as long as either one exists.
			if ( this.templateItem != null || this.parentTemplateItem != null ) {
				return true;
			}
			string template = this[ "HeaderTemplate" ];
			TemplateDefinition header, parentHeader;
			if ( string.IsNullOrEmpty( template ) ) {
				// With no HeaderTemplate and DeferToMasterOnSelectedChild set, a header is
				// composed from the CoverflowTemplate of the nearest ancestor DataListController
				// definition.
				if ( UseParentHeader ) {
					ApplicationItemDefinition parentDefinition = TemplateItemExtensions.FindParentOfType( ApplicationItem, typeof( DataListController ), false );
					if ( parentDefinition != null ) {
						template = string.Format( "FilterParameters[ReferenceDatalistProperties({0})]", parentDefinition[ "CoverflowTemplate" ] );
					}
				}
			}
			header = string.IsNullOrEmpty( template ) ? null : TemplateView.Parse( template );
			// FeaturedItemsTemplate becomes the parent header, separate from the main header.
			template = this[ "FeaturedItemsTemplate" ];
			parentHeader = string.IsNullOrEmpty( template ) ? null : TemplateView.Parse( template );
			if ( header != null || parentHeader != null ) {
				CreateHeaderTemplates( header, parentHeader );
				// Both headers are bound to the widget's data context straight away, before any
				// row data arrives.
				object dataContext = ( (IWidgetView) this ).DataContext;
				if ( this.templateItem != null ) {
					this.templateItem.Bind( dataContext, false );
				}
				if ( this.parentTemplateItem != null ) {
					this.parentTemplateItem.Bind( dataContext, false );
				}
				return true;
			}
			return false;
		}

		private void CreateViewControls() {
			// With no supported modes, a single list control is created and focused.
			if ( SupportedViewModes.Count == 0 ) {
				ConfigureTableViewMode();
				this.focusedControl = this.displayableListControls.FirstOrDefault( c => c.ViewType == Pelvedor.Environment.DataListView.List );
				ShowViewModeButton();
				return;
			}
			foreach ( var viewMode in SupportedViewModes ) {
				switch ( viewMode ) {
					case Pelvedor.Environment.DataListView.Map:
						ConfigureMapViewMode();
						break;
					case Pelvedor.Environment.DataListView.Graph:
						ConfigureChartViewMode();
						break;
					case Pelvedor.Environment.DataListView.CoverFlow:
						ConfigureCoverflowViewMode();
						break;
					case Pelvedor.Environment.DataListView.JavaScript:
						ConfigureJsViewMode();
						break;
					case Pelvedor.Environment.DataListView.Pager:
						ConfigurePagerViewMode();
						break;
					default:
						ConfigureTableViewMode();
						break;
				}
			}
			// Example: modes [Map, List] with ViewMode set to List focus the list control; with
			// ViewMode unset or unmatched, the map control is focused because it comes first.
			this.focusedControl = this.displayableListControls.FirstOrDefault( IsDefaultViewMode ) ?? this.displayableListControls.FirstOrDefault();
			ShowViewModeButton();
		}

		private Webservice GetSearchService( Guid serviceId ) {
			// Guid.Empty means no service is configured. Otherwise the service is looked up in the
			// rendered application info, and its absence is logged.
			if ( Equals( Guid.Empty, serviceId ) ) {
				return null;
			}
			var info		= ServiceContainer.Current.Get<ApplicationInfoRendered>().ApplicationInfo;
			if ( info != null ) {
				return info.Webservices.FirstOrDefault( ( webservice ) => webservice.Id == serviceId );
			}
			Logging.Warning( "GetSearchService: ApplicationInfo was NULL: {0}", serviceId );
			return null;
		}

		/// <summary>
		/// Loads the service lookup.
		/// </summary>
		protected virtual void LoadServiceLookup() {
			// Only one panel is ever built. RefreshResults calls this after every refresh, so the
			// early return stops later calls.
			if ( HasSearchPanel ) {
				return;
			}
			Webservice searchService = this.GetSearchService( ValueParser.ToGuid( this[ "ServiceId" ] ) );
			string[] names;
			// A service with searchable parameters wins and gets a search panel.
			if ( searchService != null ) {
				var searchableParameters = searchService.Parameters.Where( p => p.IsSearchable ).ToList();
				if ( searchableParameters.Count > 0 ) {
					LoadTemplateSearchParameterObject( searchService, searchableParameters );
					return;
				}
			}
			// Reads as: not filterable, or both filter settings empty. In either case no panel is
			// built.
			if ( !IsFilterable || string.IsNullOrEmpty( FilterFieldReferences ) && string.IsNullOrEmpty( PushFilterProperties ) ) {
				return;
			}
			names = ( FilterFieldReferences ?? string.Empty ).Split( new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries );
			// Entries written as {{Name} name webservice parameters. Each entry that contains "{{"
			// loses its first two characters, and names are matched case-insensitively: "{{City,
			// Name" yields City and Name. If any match, a search panel is used instead of a filter
			// panel.
			if ( names.Any( c => c.Trim().StartsWith( "{{", StringComparison.OrdinalIgnoreCase ) ) && searchService != null ) {
				var filteredNames				= names.Select( c => c.Trim() ).Select( c => c.IndexOf( "{{", StringComparison.OrdinalIgnoreCase ) < 0 ? c : c.Substring( "{{".Length ) ).ToList();
				var filteredParameterBindingList = searchService.Parameters.Where( p => filteredNames.Contains( p.Name, StringComparer.OrdinalIgnoreCase ) ).ToList();
				if ( ( filteredParameterBindingList != null ) && ( filteredParameterBindingList.Count > 0 ) ) {
					LoadTemplateSearchParameterObject( searchService, filteredParameterBindingList );
					return;
				}
			}
			LoadFilterPanel();
		}

		/// <summary>
		/// Toggles between showing all items and only the favorites.
		/// </summary>
		protected override void Favorites() {
			if ( DataProvider != null ) {
				DataProvider.ShowOnlyFavorites	= !DataProvider.ShowOnlyFavorites;
				this.RefreshActionBar();
			}
			var task = ReloadResults();
		}

		protected override I Instantiate<I>() {
			// Every provider made here gets search fields and grouping. SetDistinctGroups runs
			// after SetGrouping and can replace its group expression.
			var uprContainer = base.Instantiate<I>();
			var datalist = uprContainer as DataListViewProvider;
			if ( datalist != null ) {
				datalist.ApplicationItem = this.ApplicationItem;
				SetRefineSearchable( datalist, this.ApplicationItem );
				SetGrouping( datalist, this.ApplicationItem );
				SetDistinctGroups( datalist, this.ApplicationItem );
				this.dataProvider	= datalist;
			}
			return uprContainer;
		}

		/// <summary>
		/// Gets the displayable control that follows the focused control.
		/// </summary>
		/// <returns>The next displayable control.</returns>
		private AbsDataListControl GetOptionalFirstDisplayableControl() {
			// Cycles through displayableListControls. With three controls and focus at index 2,
			// the next is index 0. A lone control returns itself. A focused control missing from
			// the list gives IndexOf of -1, so the first control is returned.
			if (this.focusedControl == null || this.displayableListControls.Count < 1) {
				Logging.Information("Focused control was null or amount of displayable controls was 0.");
				return null;
			}
			if (this.displayableListControls.Count == 1) {
				return this.focusedControl;
			}
			var index = this.displayableListControls.IndexOf(focusedControl);
			if (index	< displayableListControls.Count - 1) {
				return displayableListControls[index + 1];
			}
			return displayableListControls[0];
		}

		/// <summary>
		/// Changes the view mode.
		/// </summary>
		private void ChangeViewMode() {
			var task = ReloadResults();
		}

		protected Task ReloadResults() {
			// Returns null while a refresh is already queued; callers ignore the task. The flag is
			// cleared at the start of RefreshResults, so a request made while grouping is in
			// progress queues one more run.
			if ( this.isLoadQueued ) {
				return null;
			}
			this.isLoadQueued = true;
			Task task = Task.Run( new Action( this.RefreshResults ) );
			var awaitable = task.ConfigureAwait( false );
			return task;
		}

		/// <summary>
		/// Indicates whether the underlying webservice should be loaded or if the existing data is still sufficient.
		/// </summary>
		protected virtual bool ShouldLoadDataProvider() {
			// Three reasons to fetch again, in order. The service downloads every time. The
			// suspend interval exceeds five seconds and the cache is older than it: an interval of
			// 60 s with a cache 90 s old gives true. Or DefinitionExtensions.AnyItem finds no item
			// with the same ServiceId and some parameter is bound, which loads unless in a
			// live-view session.
			var webservice = Webservice;
			if ( webservice != null ) {
				if ( webservice.EverytimeDownload ) {
					return true;
				}
			}
			if ( webservice != null ) {
				if ( webservice.SuspendInterval.HasValue ) {
					if ( webservice.SuspendInterval.Value.TotalSeconds > 5 ) {
						if ( ( DateTime.Now - ServiceLocator.Current.WebserviceManager.GetCacheTime( webservice ) ).TotalSeconds > webservice.SuspendInterval.Value.TotalSeconds ) {
							return true;
						}
					}
				}
			}
			if ( !DefinitionExtensions.AnyItem( this.ApplicationItem, IsFeaturedItemsSearchService ) && webservice != null ) {
				if ( webservice.Parameters.Any( p => p.IsParameterBound ) ) {
					return !ServiceLocator.InLiveviewSession;
				}
			}
			return false;
		}

		internal override void LeaveChildView() {
			base.LeaveChildView();
		}

		private void OnDataProviderErrorOccurred(object sender) {
			// Errors arrive as the sender object; only exceptions are logged before regrouping.
			Exception ex = sender as Exception;
			if (ex != null) {
				Logging.Error(ex);
			}
			var task = ReloadResults();
		}

		private void OnFilterMessage( string msg ) {
			var task = ReloadResults();
		}

		private void OnShouldReloadView() {
			var task = ReloadResults();
		}

		/// <summary>
		/// Loads the results.
		/// </summary>
		/// <param name="content">Content.</param>
		protected override void LoadResults( ICollection<CMSListContent> content ) {
			// After the base stores the rows, regrouping pushes them into every control.
			base.LoadResults( content );
			var task = ReloadResults();
		}

		/// <summary>
		/// Handles the change view modetransaction click.
		/// </summary>
		protected void ChangeViewmodetransactionClick() {
			// Nothing happens when there is no next control. Otherwise focus moves and the control
			// is displayed. The button then shows the icon of the mode after that, the one the
			// next click switches to.
			var nextControl		= GetOptionalFirstDisplayableControl();
			if (nextControl != null) {
				AbsDataListControl temp		= this.focusedControl;
				this.focusedControl	= nextControl;
				this.DisplayFocusedControl(temp);
				var nc		= GetOptionalFirstDisplayableControl();
				if (nc != null) {
					this.UpdateViewModeButton(true, nc.ViewType);
				}
				return;
			}
		}

		private void ShowViewModeButton() {
			// The button appears only when there is more than one control, and its icon names the
			// next mode, not the current one.
			if ( this.displayableListControls.Count > 1 ) {
				var nextControl = GetOptionalFirstDisplayableControl();
				if ( !AndroidExtensions.IsNullOrDisposed( nextControl ) ) {
					this.UpdateViewModeButton( true, nextControl.ViewType );
					return;
				}
			}
			this.UpdateViewModeButton( false, Pelvedor.Environment.DataListView.List );
		}

		protected string MailItemData() {
			// Placeholders such as {Name} or {Name:format} are each replaced with the formatted
			// values of all favorite rows, joined together. Only the name part reaches the
			// formatter. Literal backslash-n sequences in the template then become real newlines.
			string rs				= Regex.Replace( this[ DataListField.ItemTemplate ], @"{(?<" + Format.NameMarker + @">(\w|\.)*)(\:(?<" + Format.FormatMarker + ">.+?))*}", new MatchEvaluator( FavoriteItemsToText ) );
			return (rs ?? string.Empty).Replace( "\\n", "\n" );
		}

		/// <summary>
		/// Configures the map view mode.
		/// </summary>
		private void ConfigureMapViewMode() {
			this.displayableListControls.Add( new MapFragmentControl( this.DataProvider ) { RetainInstance = true } );
		}

		/// <summary>
		/// Configures the table view mode.
		/// </summary>
		private void ConfigureTableViewMode() {
			// The list control takes whatever header templates exist at this point;
			// CreateHeaderTemplates attaches ones built later.
			ListViewFragmentControl	control = new ListViewFragmentControl( this.DataProvider, this.templateItem, this.parentTemplateItem ) {	TemplatePropertyName = "CoverflowTemplate" };
			control.Template	= ItemTemplate;
			control.RetainInstance	= true;
			control.TopImage	= OptionalTopImage();
			bool enableIndexer;
			// The alphabetical indexer turns on when GroupAlphabetic or GroupAlphabetically parses
			// as true, or when IndexField or DistinctField is not blank.
			if ((ValueParser.TryToBoolean(this[new string[]{ "GroupAlphabetic", "GroupAlphabetically" }])) || (!String.IsNullOrWhiteSpace(this["IndexField"])) || (!String.IsNullOrWhiteSpace(this["DistinctField"]))) {
				enableIndexer	= true;
			} else {
				enableIndexer	= false;
			}
			control.IsIndexerEnabled	= enableIndexer;
			this.displayableListControls.Add( control );
		}

		/// <summary>
		/// Configures the chart view mode.
		/// </summary>
		private void ConfigureChartViewMode() {
			this.displayableListControls.Add( new GraphFragmentControl( this.DataProvider ) { RetainInstance = true } );
		}

		/// <summary>
		/// Configures the coverflow view mode.
		/// </summary>
		private void ConfigureCoverflowViewMode() {
			this.displayableListControls.Add( new CoverFlowViewControl( this.DataProvider ) { RetainInstance = true, Template	= ItemTemplate } );
		}

		/// <summary>
		/// Configures the js view mode.
		/// </summary>
		private void ConfigureJsViewMode() {
			this.displayableListControls.Add( new JSViewFragmentControl( this.DataProvider ) { RetainInstance = true } );
		}

		/// <summary>
		/// Configures the pager view mode.
		/// </summary>
		private void ConfigurePagerViewMode() {
			this.displayableListControls.Add( new PagerFragmentControl( this.DataProvider ) { RetainInstance = true, TemplatePropertyName = "CoverflowTemplate" } );
		}

		private void CreateHeaderTemplates( TemplateDefinition header, TemplateDefinition parentHeader ) {
			if ( header != null ) {
				this.templateItem = TemplateFactory.Create( header, ( (IWidgetView) this ).DataContext, null, ( (IWidgetView) this ).DataContext, this );
				// Headers are attached to an existing list view control. List controls built later
				// receive the templates through their constructor.
				var listControl = this.GetViewModeControl( Pelvedor.Environment.DataListView.List ) as ListViewFragmentControl;
				if ( listControl != null ) {
					listControl.HeaderTemplate = this.templateItem;
				}
			}
			if ( parentHeader != null ) {
				// The featured-items header goes to the list control's ParentHeaderTemplate when a
				// list control exists.
				this.parentTemplateItem = TemplateFactory.Create( parentHeader, ( (IWidgetView) this ).DataContext, null, ( (IWidgetView) this ).DataContext, this );
				var parentListControl = this.GetViewModeControl( Pelvedor.Environment.DataListView.List ) as ListViewFragmentControl;
				if ( parentListControl != null ) {
					parentListControl.ParentHeaderTemplate = this.parentTemplateItem;
				}
			}
		}

		private void OpenSingleItem( CMSListContent content ) {
			try {
				var target = this.CreateTargetItemInstance( content, null );
				if ( target != null ) {
					// The target is cloned before its color scheme is set, so the definition
					// returned by CreateTargetItemInstance is left unchanged.
					target = UiHelper.Clone( target );
					target.Design.ColorScheme = ApplicationItem.Design.ColorScheme;
					try {
						EventUtilities.Raise( SingleItemSelected, this, () => new ItemSelectedEventArgs( this.ApplicationItem, target ) );
					} catch {
						var task = ReloadResults();
					}
				}
			} catch ( Exception ex ) {
				Logging.Message( ex );
			}
		}

		private void LoadFilterPanel() {
			// Needs loaded content to build filters from, and refuses to add a second panel. The
			// panel itself is built on the UI thread.
			if ( this.DataProvider.LoadedContent == null || searchPanel != null ) {
				Logging.Error( "Unable to load the filter panel." );
				return;
			}
			UiHelper.RunOnUiThread( new Action( this.ShowFilterPanel ) );
		}

		/// <summary>
		/// Shows a panel to enter the searchable parameters of the webservice.
		/// </summary>
		/// <param name="ws">Ws.</param>
		/// <param name="parameters">Parameters.</param>
		private void LoadTemplateSearchParameterObject( Webservice ws, List<Pelvedor.DataModel.WSInputParameter> parameters ) {
			// Only the first parameter is bound to the panel. Its current value is used, or its
			// default when the value is null. Submitting the panel executes the webservice.
			if ( parameters.Count > 0 ) {
				searchPanel = new SearchParameterPanel( ( (IWidgetView) this ).DataContext, ApplicationItem.Design );
				SearchParameterPanel panel = searchPanel;
				object value = parameters.FirstOrDefault().Value;
				if ( value == null ) {
					value = parameters.FirstOrDefault().DefaultValue;
				}
				panel.Text = ValueParser.TryToString( value );
				searchPanel.Binding.ParameterBinding = parameters.FirstOrDefault();
				searchPanel.Submitted += () => ws.Execute();
			}
			ShowSearchPanel( searchPanel );
		}

		private void DisplayFocusedControl( AbsDataListControl previousControl ) {
			// Skipped once this controller has been disposed, so DisplayAt never receives a dead
			// host.
			if ( displayedControl != this.focusedControl ) {
				if ( !AndroidExtensions.IsNullOrDisposed( this ) ) {
					displayedControl = this.focusedControl;
					var shownControl = AndroidExtensions.DisplayAt( this.focusedControl, this, 2131493062, -1, -1, false, null );
				}
			}
		}

		private void UpdateViewModeButton( bool visible, Pelvedor.Environment.DataListView viewMode ) {
			// The icon is black faded by 0.8. When no icon exists for the mode, the old image
			// stays but the button is still made visible.
			if ( AndroidExtensions.IsInvalid( ViewModeButton ) ) {
				return;
			}
			if ( visible ) {
				Drawable icon = this.GetViewModeIcon( viewMode, ColorHelper.Fade( Color.Black, 0.8f ) );
				if ( !AndroidExtensions.IsNullOrDisposed( icon ) ) {
					ViewModeButton.SetImageDrawable( icon );
				}
				ViewModeButton.Visibility = ViewStates.Visible;
				return;
			}
			ViewModeButton.Visibility = ViewStates.Gone;
		}


		public bool HasContentToDisplay {
			get {
				// True only when some control that supports optional functions reports content and
				// the widget definition still has children to open.
				if ((this.displayableListControls != null)
				    && (this.displayableListControls.Any(c => c is IOptionalDatalistFunctions && (c as IOptionalDatalistFunctions).HasContentToDisplay)))
				{
					return ApplicationItem.Children.Count > 0;
				}
				return false;
			}
		}

		public bool EnableOptionalFunctions {
			get {
				return this.enableOptionalFunctions;
			}
			set {
				// Only controls existing at the time of the call receive the value.
				this.enableOptionalFunctions = value;
				foreach (var control in this.displayableListControls)
				{
					if (control is IOptionalDatalistFunctions) {
						(control as IOptionalDatalistFunctions).EnableOptionalFunctions = value;
					}
				}
			}
		}

		internal static void SetGrouping( DataListViewProvider dataProvider, ApplicationItemDefinition item ) {
			// Groups rows by the DistinctField expression. Rows with an empty value go under the
			// localized NoInformation text. Each key passes through ExpressionConverter.
			Guard.NotNull( nameof( dataProvider ), dataProvider );
			Guard.NotNull( nameof( item ), item );
			var groupByExpression = item["DistinctField"];
			if (string.IsNullOrEmpty(groupByExpression))
			{
				return;
			}
			dataProvider.GroupByExpression = ci => {
					var val = ValueParser.TryToString(ci.GetValue(groupByExpression));
					if(string.IsNullOrEmpty(val)) {
						val = KeyValues.Current[ "NoInformation" ];
					}
					return ExpressionConverter.GetValue(val);
			};
		}

		internal static void SetDistinctGroups( DataListViewProvider dataProvider, ApplicationItemDefinition item ) {
			Guard.NotNull( nameof( dataProvider ), dataProvider );
			Guard.NotNull( nameof( item ), item );
			dataProvider.DistinctField = item["DistinctField"];
			// Grouping is replaced only when GroupAlphabetically is true or IndexField or
			// DistinctField is set.
			var isDistinctGroupsSet = ValueParser.TryToBoolean( item["GroupAlphabetically"] ) || !string.IsNullOrEmpty( item["DistinctField"] ) || !string.IsNullOrEmpty( item["IndexField"] );
			// at least one must have a value
			if ( isDistinctGroupsSet )
			{
				// IndexField wins over DistinctField. With only GroupAlphabetically set and no
				// field, an error is logged and the earlier grouping stays.
				var groupExpression = StringExtensions.IfBlank(item["IndexField"], item["DistinctField"]);
				if (string.IsNullOrEmpty(groupExpression))
				{
					Logging.Error("Unable to determine groupExpression");
					return;
				}
				var isIndexField = ValueParser.TryToBoolean( item["GroupAlphabetically"] );
				dataProvider.GroupByExpression = ci => {
					string val = null;
					object value = ci.GetValue(groupExpression);
					// List values group under an empty key. With GroupAlphabetically on, keys are
					// reduced by ListViewFragmentControl.ToIndexLabel.
					if (value is List<object>) {
						val = string.Empty;
					} else {
						val = ValueParser.TryToString(value);
					}
					if (!isIndexField) {
						return val;
					}
					return ListViewFragmentControl.ToIndexLabel(val);
				} ;
			}
		}

		internal static void SetRefineSearchable( DataListViewProvider dataProvider, ApplicationItemDefinition item ) {
			Guard.NotNull( nameof( dataProvider ), dataProvider );
			Guard.NotNull( nameof( item ), item );
			// Field names may be separated by commas or semicolons, and empty entries are dropped:
			// "a;b,,c" gives a, b and c.
			var fieldsToSearchOn	= StringExtensions.IfBlank( item[ "SearchFields" ], string.Empty ).Split( new string[]{ "," , ";"}, StringSplitOptions.RemoveEmptyEntries );
			dataProvider.SetSearchFields( fieldsToSearchOn );
		}

		private static void OpenFirstItem( DataListController controller, ItemArguments arguments, bool show ) {
			// Opens the first row of the first non-empty group, if any row exists.
			var groups = controller.DataProvider.GetGroupedContent();
			CMSListContent first = groups.SelectMany( g => g.ToList() ).FirstOrDefault();
			if ( first != null ) {
				controller.OnItemSelected( first, arguments, show );
			}
		}

		internal override Scope CreateScriptScope() {
			// Calling LoadHeaderTemplates here can build the headers before InitializeViewControls
			// does. The scope wraps parentTemplateItem, which stays null when only a
			// HeaderTemplate exists.
			if ( this.LoadHeaderTemplates() ) {
				return new TemplateScope( base.CreateScriptScope(), this.parentTemplateItem );
			}
			return base.CreateScriptScope();
		}

		[ScriptProperty("Filter", false)]
		internal static string GetScriptFilter( ApplicationItemDefinition item ) {
			Guard.NotNull( nameof( item ), item );
			return item[ "FilterExpression" ];
		}

		[ScriptProperty("Filter", true)]
		internal static void SetScriptFilter( ApplicationItemDefinition item, string value ) {
			Guard.NotNull( nameof( item ), item );
			item[ "FilterExpression" ] = value;
		}

		[ScriptName( "DataList" )]
		[ScriptProperty("DataList", false)]
		internal static DataCollection GetScriptDataList( ApplicationItemDefinition item ) {
			// Flattens the provider's groups into one DataCollection. Returns null when there is
			// no provider, no groups or no loaded content.
			Guard.NotNull( nameof( item ), item );
			var provider			= Pelvedor.Widgets.DataList.DLExtensions.GetDataProvider( item );
			if ( provider != null ) {
				var groups				= provider.GetGroupedContent();
				if ( groups != null ) {
					var loadedContent		= provider.LoadedContent;
					if ( loadedContent != null ) {
						var items			= groups.SelectMany( g => g.ToList() ).ToList();
						return TemplateItemExtensions.CreateDataCollection( loadedContent, items );
					}
				}
			}
			return null;
		}

		internal override void RefreshScriptView( object value ) {
			// Takes effect only when optional functions are enabled and the value is a row; the
			// row is then passed to each control that can refresh a single item.
			if ( this.EnableOptionalFunctions ) {
				if ( value is CMSListContent ) {
					foreach ( var displayableControl in this.displayableListControls ) {
						if ( displayableControl is IRefreshableItemControl ) {
							( displayableControl as IRefreshableItemControl ).RefreshDataItem( value as CMSListContent );
						}
					}
				}
			}
		}

		private void RemoveItemClickHandler( Android.Widget.ImageButton navButton ) {
			navButton.Click -= OnViewModeButtonClick;
		}

		private void AddItemClickHandler( TableRowView tableRow ) {
			tableRow.Tapped += OnTableRowClicked;
		}

		private void RemoveItemClickHandler( TableRowView tableRow ) {
			tableRow.Tapped -= OnTableRowClicked;
		}

		private void ApplyTemplate( string template ) {
			// Written under CoverflowTemplate, the property the list and pager controls were told
			// to read through TemplatePropertyName.
			this[ "CoverflowTemplate" ] = template;
		}

		private void OnDataChanged( object sender, EventArgs e ) {
			// Only records the change; ShouldReloadData decides later whether it leads to a
			// reload.
			this.dataChanged = true;
		}

		/// <summary>
		/// Handles the data loaded pull to refresh handler.
		/// </summary>
		private void DataLoadedPullToRefreshHandler() {
			// Pull-to-refresh always forces a provider reload, whatever the cache state.
			this.DataProvider.LoadData(true);
		}

		/// <summary>
		/// Loads the data and waits until it was loaded or failed.
		/// </summary>
		private void LoadDataOrDataServiceAndWait() {
			// Blocks the calling thread until the provider reports a load or an error, or 30
			// seconds pass; a timeout returns quietly as well. The completion handler removes
			// itself before releasing the wait.
			var loadedEvent = new ManualResetEvent( false );
			DataLoadedHandler onLoaded = null;
			DataErrorHandler onError = null;
			onLoaded = () => {
				this.DataProvider.DataLoaded -= onLoaded;
				loadedEvent.Set();
			};
			onError = ( error ) => {
				this.DataProvider.ErrorOccurred -= onError;
				loadedEvent.Set();
			};
			this.DataProvider.DataLoaded += onLoaded;
			this.DataProvider.ErrorOccurred += onError;
			this.DataProvider.LoadData( true );
			bool signaled = loadedEvent.WaitOne( TimeSpan.FromSeconds( 30 ) );
		}

		/// <summary>
		/// Does load single item.
		/// </summary>
		private void DoLoadSingleItemAndWait() {
			try {
				// The FilterExpression setting is read here as a Guid naming a webservice. The
				// response handler is subscribed before executing, and the result is also bound
				// directly afterwards. Any failure is logged.
				var filterExpressionId = ValueParser.TryToGuid(this[DataListField.FilterExpression]);
				if (filterExpressionId.HasValue)
				{
					Webservice webservice = ServiceLocator.Current.WebserviceManager.Webservices.Find( filterExpressionId.Value );
					if (webservice != null) {
						webservice.ResponseReceived += OnWebserviceResponseReceivedLoadAndBind;
						var results = webservice.Execute(true);
						LoadAndBindDataService( webservice );
					}
				}
			} catch (Exception e) {
				Logging.Error(e);
			}
		}

		private bool IsDefaultViewMode( AbsDataListControl control ) {
			// Compares against the parsed ViewMode setting.
			return control.ViewType == Viewmode;
		}

		private void RefreshResults() {
			try {
				// Cleared first so a request arriving during grouping queues a fresh run.
				this.isLoadQueued = false;
				bool firstLoad = false;
				if ( !this.hasAlreadyBeenLoaded ) {
					this.hasAlreadyBeenLoaded = true;
					firstLoad = true;
				}
				var groups = this.DataProvider.GetGroupedContent();
				AbsDataListControl currentControl;
				// Auto-open needs all of: first load, not favorites-only, HideSortButton set, at
				// least one child that is not client-only, and exactly one row. In that case the
				// lone row opens and no control is loaded.
				if ( firstLoad ) {
					if ( !this.DataProvider.ShowOnlyFavorites ) {
						if ( HideSortButton ) {
							if ( ApplicationItem.Children.Where( c => !c.IsClientOnly ).Count() > 0 ) {
								if ( groups != null ) {
									var items = groups.SelectMany( g => g.ToList() ).ToList();
									if ( items.Count == 1 ) {
										this.OpenSingleItem( items.First() );
										return;
									}
								} else {
									this.hasAlreadyBeenLoaded = false;
								}
							}
						}
					}
				}
				// The focused control is loaded first so the visible view updates before the
				// hidden ones.
				currentControl = this.focusedControl;
				if ( currentControl != null ) {
					this.focusedControl.LoadGroups( groups );
				}
				foreach ( var control in this.displayableListControls ) {
					if ( control != currentControl ) {
						control.LoadGroups( groups );
					}
				}
				// Panel creation touches views, so the lookup runs on the UI thread.
				UiHelper.RunOnUiThread( new Action( this.LoadServiceLookup ), this );
			} catch ( Exception ex ) {
				Logging.Message( ex );
			}
		}

		/// <summary>
		/// Determines whether the specified item refers to the same search webservice or not.
		/// </summary>
		/// <returns><c>true</c> if the specified item refers to the same search webservice; otherwise, <c>false</c>.</returns>
		/// <param name="item">Item.</param>
		private bool IsFeaturedItemsSearchService( ApplicationItemDefinition item ) {
			// Compares ServiceId strings case-insensitively; two blank values also compare as
			// equal.
			return String.Equals( this[ "ServiceId" ],	item[ "ServiceId" ], StringComparison.OrdinalIgnoreCase );
		}

		private string FavoriteItemsToText( Match match ) {
			// Returns an empty string until content is loaded. Otherwise it appends the formatted
			// value of every favorite row.
			if ( this.DataProvider == null || this.DataProvider.LoadedContent == null ) {
				return string.Empty;
			}
			var formatter = new FieldFormatter( match.Groups[ Format.NameMarker ].Value );
			var builder = new StringBuilder();
			foreach ( var content in this.DataProvider.LoadedContent.Where( c => c.IsFavorite ) ) {
				builder.Append( formatter.Format( content ) );
			}
			return builder.ToString();
		}

		private void ShowFilterPanel() {
			try {
				// Runs through RunOnUiThread, so the controller may already be disposed.
				if ( AndroidExtensions.IsNullOrDisposed( this ) ) {
					return;
				}
				ShowViewModeButton();
				FilterPanel filterContainer = new FilterPanel( ( (IWidgetView) this ).DataContext, ApplicationItem.Design );
				filterContainer.DetailSelected += OnFilterDetailSelected;
				filterContainer.Message += OnFilterMessage;
				// A null setting is treated as empty. The catch below logs instead of crashing the
				// UI thread.
				this.dataProvider.SearchFilter = filterContainer.CreateFilter( this.dataProvider.LoadedContent, ( FilterFieldReferences ?? string.Empty ).Split( new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries ), ( PushFilterProperties ?? string.Empty ).Split( new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries ) );
				this.ShowSearchPanel( filterContainer );
			} catch ( Exception ex ) {
				AndroidExtensions.Debug( ex, null, true, false );
			}
		}

		private void OnFilterDetailSelected( ApplicationItemDefinition item ) {
			// Passes OnProcessFinished as the completion callback, so the activity indicator is
			// hidden when UiHelper invokes it.
			UiHelper.OpenItem( item, new Action<IWidgetView>( this.OnProcessFinished ) );
		}
	}
}
