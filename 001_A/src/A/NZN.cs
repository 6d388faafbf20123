/*
 * Shows a data list screen whose content items come from a connector (XVN) and can appear in
 * several switchable pages: list, map, graph, cover flow, script and pager. On the first OnShow,
 * Initialize builds the pages from settings, sets up a search or parameter bar, builds the header
 * and extra templates, loads the header from a webservice on a background task, and starts the
 * first data load. Later shows either reload through the connector when NeedsReload says the data
 * is stale, or only feed the current data to the pages again. RefreshPages passes the connector's
 * grouped result to every page, feeding the current page first. Connector handlers and action bar
 * buttons are added in OnShow and removed in OnHide, and flags stop them from being added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Android.Graphics;
using Android.Graphics.Drawables;

namespace A
{
	[CN("Lijst")]
	[CN("DataList")]
	[EN("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	[CN("Lijst", 1)]
	internal partial class NZN : XO<Pelvedor.CMSListContent>, SU, NO, ACN, VEL
	{
		/// <summary>
		/// Raised only by OpenSingleItem. Its EJN carries this list's ApplicationItem and the
		/// detail item built for the one loaded item.
		/// </summary>
		public event System.EventHandler<EJN> GLL;

		/// <summary>
		/// Names of the list's settings, grouped by feature: columns and header, item template,
		/// sorting, grouping and indexing, data source and search, the views and their fields,
		/// featured items, and detail templates.
		/// </summary>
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
		/// Stays -1 until RemoveActionBarButtons stores a value computed from the removal result.
		/// AddActionBarButtons passes that value back to AddButtonOfType when it adds the button
		/// again. mailButtonIndex works the same way for the mail button.
		/// </summary>
		private int favoriteButtonIndex = -1;

		private Android.Widget.ImageButton viewSwitchButton;
		private UB filterBar;

		/// <summary>
		/// The page chosen by CreatePages and moved on by SwitchToNextView. displayedPage records
		/// the page last put into the container, so a page is displayed again only when the two
		/// differ.
		/// </summary>
		protected PUN currentPage;

		private Android.Views.View mailButton;
		private int mailButtonIndex = -1;

		private bool initialized;
		private bool handlersAttached;

		private PUN displayedPage;

		private XVN dataConnector;

		private bool showFavoriteActive;
		private bool showMailButton;
		private bool showFavoriteInactive;

		private List<Pelvedor.Environment.DataListView> enabledViews;
		/// <summary>
		/// Filled once by CreatePages in EnabledViews order. That order is also the order in which
		/// the switch button cycles through the pages.
		/// </summary>
		private readonly List<PUN> pages = new List<PUN>();
		/// <summary>
		/// Set by the first RefreshPages so the single-item check runs only once. It is cleared
		/// again when the connector returned no groups, so the next refresh checks again.
		/// </summary>
		private bool firstLoadHandled;
		/// <summary>
		/// Set to true once UD fires, through AllowReload, and never set back. NeedsReload requires
		/// it.
		/// </summary>
		private bool reloadAllowed;
		/// <summary>
		/// Set by RefreshAsync and cleared when RefreshPages starts. A request made while a refresh
		/// is queued but not yet running starts no second task.
		/// </summary>
		private bool refreshPending;

		protected BML headerTemplate;
		protected BML extraTemplate;

		protected System.Action<Pelvedor.CMSListContent> itemAction;
		protected System.Func<Pelvedor.CMSListContent, bool> itemPredicate;
		private bool jtnValue;

		public NZN () : base (2130903089, 2131493001)
		{
		}
		
		/// <summary>
		/// Constructor the Android runtime uses to wrap an existing Java object.
		/// </summary>
		protected NZN (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		
		protected bool HasFilterBar {
			get { return filterBar != null; }
		}
		
		internal override bool IsSharingEnabled {
			get { return false; }
		}

		#region life cycle

		public override void OnViewCreated (Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			if (Pelvedor.AndroidExtensions.aje (view))
				return;

			this.viewSwitchButton = this.FindViewById<Android.Widget.ImageButton>(2131493063);
			if (!Pelvedor.AndroidExtensions.aje (this.viewSwitchButton)) {
				this.viewSwitchButton.Click += OnViewSwitchClick;

				this.viewSwitchButton.SetBackgroundDrawable (QE.I (2130837628));
				this.viewSwitchButton.SetPadding (2, 2, 2, 2);
				this.viewSwitchButton.SetScaleType (Android.Widget.ImageView.ScaleType.CenterInside);
				// The switch button starts hidden. UpdateViewSwitchButton shows it only when there
				// are at least two pages.
				this.viewSwitchButton.Visibility = Android.Views.ViewStates.Gone;
			}

			base.OnViewCreated (view, savedInstanceState);
		}

		public override void OnShow ()
		{
			base.OnShow ();

			// AttachHandlers returns early once handlersAttached is set, so calling it on every
			// show doesn't subscribe twice.
			AttachHandlers ();
			// Only the first show builds the pages and starts a load, passing ShouldReload's
			// answer to FNN. Later shows call Connector.Update(true) when NeedsReload is true, and
			// otherwise only refresh the pages with the data already held.
			if (!this.initialized) {
				this.initialized = true;

				this.Initialize ();

				if (!this.pages.Any (page => page.GetType () == typeof (ZHN)))
					Pelvedor.AndroidExtensions.X<Android.Widget.ImageButton> (this.viewSwitchButton, 10);

				if (this.displayedPage != this.currentPage) {
					this.displayedPage = this.currentPage;
					Pelvedor.AndroidExtensions.DisplayAt<PUN> (this.currentPage, this, 2131493062, -1, -1, false, null);
				}

				// Any handler added in AttachHandlers (GD, ZD, update completed or failed) hides
				// this indicator again.
				this.ShowActivityIndicator (null);
				this.FNN<object> (null, this.ShouldReload ()).ConfigureAwait (false);
			} else if (this.NeedsReload)
				this.Connector.Update (true);
			else {
				Task refresh = this.RefreshAsync ();
			}

			// AddActionBarButtons removes existing buttons first, so adding them on every show
			// doesn't stack duplicates.
			this.AddActionBarButtons ();
		}

		public override void OnHide ()
		{
			// Both button methods do nothing unless IsShown is true, so the buttons are removed
			// here, before base.OnHide.
			this.RemoveActionBarButtons ();

			this.DetachHandlers ();
			this.HideActivityIndicator ();

			base.OnHide ();
		}

		internal override void VQN ()
		{
			base.VQN ();

			this.HideActivityIndicator ();
		}
		#endregion

		/// <summary>
		/// At most one favorite button is added: the active one while the connector shows only
		/// favorites, the inactive one otherwise. Both call JKN, and adding either one removes the
		/// info button. The flags come from YNN.
		/// </summary>
		private void AddActionBarButtons ()
		{
			if (!IsShown || Pelvedor.AndroidExtensions.aje (AMActionBar))
				return;

			this.RemoveActionBarButtons ();

			if (this.showFavoriteActive) {
				TB = Pelvedor.AndroidExtensions.Y<Android.Views.View> (AMActionBar.AddButtonOfType (Pelvedor.DWButtonType.FavoriteActive, JKN, 34, this.favoriteButtonIndex), Pelvedor.AndroidExtensions.Ios (34));
				AMActionBar.RemoveInfoButton ();
			} else if (this.showFavoriteInactive) {
				TB = Pelvedor.AndroidExtensions.Y<Android.Views.View> (AMActionBar.AddButtonOfType (Pelvedor.DWButtonType.FavoriteInactive, JKN, 34, this.favoriteButtonIndex), Pelvedor.AndroidExtensions.Ios (34));
				AMActionBar.RemoveInfoButton ();
			}

			if (this.showMailButton)
				this.mailButton = AMActionBar.AddButtonOfType (Pelvedor.DWButtonType.MailButton, SendMail, 34, this.mailButtonIndex);
		}

		private void RemoveActionBarButtons ()
		{
			if (!IsShown || Pelvedor.AndroidExtensions.aje (AMActionBar))
				return;

			if (JM.EN.Y is BCN popup)
				popup.OIN ();

			// Either favorite type may be present, so both are removed and the larger of the two
			// results is kept. For example, results 3 and -1 give 3.
			if (TB != null)
				this.favoriteButtonIndex = WG.N (Math.Max (AMActionBar.RemoveButtonOfType (Pelvedor.DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType (Pelvedor.DWButtonType.FavoriteInactive)), this.favoriteButtonIndex);

			if (this.mailButton != null)
				this.mailButtonIndex = WG.N (AMActionBar.RemoveButtonOfType (Pelvedor.DWButtonType.MailButton), this.mailButtonIndex);
		}

		/// <summary>
		/// Both templates get the same Script as this list, so their bindings run against the same
		/// scripting object.
		/// </summary>
		protected override void NKN ()
		{
			base.NKN ();

			if (this.extraTemplate != null)
				this.extraTemplate.V = this.Script;

			if (this.headerTemplate != null)
				this.headerTemplate.V = this.Script;
		}

		/// <summary>
		/// showFavoriteActive and showFavoriteInactive are always opposites, taken from
		/// Connector.ShowOnlyFavorites. When the list is visible, the buttons are rebuilt at once
		/// to match.
		/// </summary>
		protected override void YNN ()
		{
			if (!this.ZNN)
				return;

			this.showFavoriteActive = this.Connector.ShowOnlyFavorites;
			this.showFavoriteInactive = !this.Connector.ShowOnlyFavorites;
			this.showMailButton = this.MailEnabled;

			if (IsShown)
				this.AddActionBarButtons ();
		}

		private void SendMail ()
		{
			// The body comes from BuildMailBody. It is passed through Html.FromHtml, then handed
			// with three empty strings to FYN.Q, whose result is started as an activity.
			string body = this.BuildMailBody ();
			StartActivity (FYN.Q (string.Empty, string.Empty, Android.Text.Html.FromHtml (body), string.Empty));
		}
		
		private void OnViewSwitchClick (object sender, System.EventArgs e)
		{
			this.SwitchToNextView ();
		}
		
		/// <summary>
		/// A null bar is ignored. Storing the bar in filterBar makes HasFilterBar true, so
		/// SetupSearch builds no second bar. Its YIN callback starts a refresh.
		/// </summary>
		private void ShowFilterBar (UB bar)
		{
			if (bar == null)
				return;

			this.filterBar = bar;
			bar.YIN = this.OnFilterApplied;

			Android.Widget.FrameLayout frame = this.FB.FindViewById<Android.Widget.FrameLayout> (2131493061);
			frame.AddView (bar);
			frame.Visibility = Android.Views.ViewStates.Visible;
		}

		/// <summary>
		/// Returns the icon of the view the switch button leads to, built from the given color and
		/// UG.Q(color, 0.45f). JavaScript and Pager views fall to the default case and get null.
		/// </summary>
		private Drawable GetViewIcon (Pelvedor.Environment.DataListView view, Color color)
		{
			switch (view) {
			case Pelvedor.Environment.DataListView.List:
				return QE.I (ApplicationItem.OT, 2130837635, color, UG.Q (color, 0.45f));
			case Pelvedor.Environment.DataListView.Map:
				return QE.I (ApplicationItem.OT, 2130837636, color, UG.Q (color, 0.45f));
			case Pelvedor.Environment.DataListView.Graph:
				return QE.I (ApplicationItem.OT, 2130837631, color, UG.Q (color, 0.45f));
			case Pelvedor.Environment.DataListView.CoverFlow:
				return QE.I (ApplicationItem.OT, 2130837630, color, UG.Q (color, 0.45f));
			default:
				return null;
			}
		}

		/// <summary>
		/// Every handler added here only hides the activity indicator. DetachHandlers removes
		/// exactly the same set.
		/// </summary>
		protected void AttachHandlers ()
		{
			if (this.handlersAttached)
				return;

			this.handlersAttached = true;

			GD += HideIndicatorOnFirstEvent;
			ZD += HideIndicatorOnSecondEvent;

			if (this.Connector != null) {
				this.Connector.UpdateCompleted += OnDataLoaded;
				this.Connector.UpdateFailed += this.OnDataFailed;
			}
		}

		protected void DetachHandlers ()
		{
			if (!this.handlersAttached)
				return;

			this.handlersAttached = false;

			GD -= HideIndicatorOnFirstEvent;
			ZD -= HideIndicatorOnSecondEvent;

			if (this.Connector != null) {
				this.Connector.UpdateCompleted -= OnDataLoaded;
				this.Connector.UpdateFailed -= this.OnDataFailed;
			}
		}

		private void HideIndicatorOnSecondEvent (object sender, System.EventArgs e)
		{
			this.HideActivityIndicator ();
		}

		private void HideIndicatorOnFirstEvent (object sender, System.EventArgs e)
		{
			this.HideActivityIndicator ();
		}

		private void OnDataFailed (object error)
		{
			this.HideActivityIndicator ();
		}

		private void OnDataLoaded ()
		{
			this.HideActivityIndicator ();
		}

		internal bool SkipSingleItem {
			get { return BN.W (GSL.Q (this [OJK.N (250274)], OJK.N (15054))); }
			set { this [OJK.N (250274)] = value.ToString (); }
		}

		internal bool SearchEnabled {
			// True when the flag is set or either search field list is non-blank. Setting it to
			// false therefore has no effect while SearchFields or SearchLookupFields holds text.
			get { return BN.W (this [OJK.N (250313)]) || !string.IsNullOrWhiteSpace (this.SearchFields) || !string.IsNullOrWhiteSpace (this.SearchLookupFields); }
			set { this [OJK.N (250313)] = value.ToString (); }
		}

		internal bool InheritTemplate {
			get { return BN.W (this [OJK.N (250338)]); }
			set { this [OJK.N (250338)] = value.ToString (); }
		}

		internal string EmptyText {
			get { return GSL.Q (this [OJK.N (250383)], AK.J [OJK.N (250402)]); }
			// The list and cover flow pages copied this text when they were created, so the setter
			// also pushes the new text into any existing such page.
			set {
				this [OJK.N (250383)] = value;
				if (this.GetPage (Pelvedor.Environment.DataListView.List) is THN listPage)
					listPage.YIN = value;
				if (this.GetPage (Pelvedor.Environment.DataListView.CoverFlow) is WUN coverFlowPage)
					coverFlowPage.cd_ = value;
			}
		}

		internal string TextSetting {
			get { return GSL.Q (this [OJK.N (28980)], AK.J [OJK.N (28365)]); }
		}

		internal string SearchFields {
			get { return this [OJK.N (250453)]; }
		}

		internal string SearchLookupFields {
			get { return this [OJK.N (250478)]; }
		}

		internal string SortFields {
			get { return this [OJK.N (68111)]; }
		}

		internal bool MailEnabled {
			get { return BN.W (this [OJK.N (250515)]); }
		}

		internal NTN Webservice {
			get {
				// Returns null when the ApplicationItem setting yields no Guid through BN.aem.
				// Otherwise the webservice is looked up by that id.
				Guid? id = BN.aem (ApplicationItem [OJK.N (198902)]);
				if (id.HasValue)
					return UBL.MitaDex.QN.amp (id.Value);
				return null;
			}
		}

		internal virtual XVN Connector {
			// Built lazily. If qv is empty it is filled by LKN<TCL>(); the LKN override also sets
			// dataConnector and applies sorting and grouping. If qv is not an XVN, a bare XVN is
			// created and the widget is logged through YK.U. That bare connector skips
			// ApplySortFields and both grouping methods.
			get {
				if (this.dataConnector == null) {
					if (this.qv == null)
						this.qv = this.LKN<TCL> ();

					this.dataConnector = this.qv as XVN;
					if (this.dataConnector == null) {
						this.dataConnector = new XVN () { ApplicationItem = ApplicationItem };

						YK.U (OJK.N (250538), ApplicationItem.Widget);
					}
				}
				return this.dataConnector;
			}
		}

		internal Pelvedor.Environment.DataListView DefaultView {
			// Enum.ToObject does not check that the number is a defined member. An undefined value
			// matches no page, so CreatePages falls back to the first page.
			get { return (Pelvedor.Environment.DataListView) Enum.ToObject (typeof (Pelvedor.Environment.DataListView), BN.aen (this [OJK.N (250637)])); }
		}

		internal List<Pelvedor.Environment.DataListView> EnabledViews {
			// Computed once and cached. The five view flags are read in order List, Map, Graph,
			// CoverFlow, JavaScript. If none is set, a delimited list of enum names is parsed
			// instead. There Enum.Parse throws on an unknown name and Distinct drops repeats, and
			// this is the only way the Pager view can be enabled.
			get {
				if (this.enabledViews == null) {
					var views = new List<Pelvedor.Environment.DataListView> ();
					views = ZSL.Q (views, BN.W (this [OJK.N (250660)]), Pelvedor.Environment.DataListView.List);
					views = ZSL.Q (views, BN.W (this [OJK.N (250695)]), Pelvedor.Environment.DataListView.Map);
					views = ZSL.Q (views, BN.W (this [OJK.N (250728)]), Pelvedor.Environment.DataListView.Graph);
					views = ZSL.Q (views, BN.W (this [OJK.N (250765)]), Pelvedor.Environment.DataListView.CoverFlow);
					views = ZSL.Q (views, BN.W (this [OJK.N (250810)]), Pelvedor.Environment.DataListView.JavaScript);

					if (views.Count > 0)
						this.enabledViews = views;
					else
						this.enabledViews = GSL.Q (this [OJK.N (187095)], OJK.N (13822)).Split (new string[] { OJK.N (88275) }, StringSplitOptions.RemoveEmptyEntries)
							.Select (name => (Pelvedor.Environment.DataListView) Enum.Parse (typeof (Pelvedor.Environment.DataListView), name)).Distinct ().ToList ();
				}
				return this.enabledViews;
			}
		}

		protected virtual void OpenItem (Pelvedor.CMSListContent item)
		{
			// Opens with no extra arguments and with animation.
			this.OpenItem (item, null, true);
		}

		protected virtual void OpenItem (Pelvedor.CMSListContent item, VBL arguments, bool animated)
		{
			// SelectedItem is set before the script event runs so the script can read it. The
			// detail item is built and opened whether or not the event exists.
			if (Script != null && Script.HasEvent (OJK.N (43939), OJK.N (44349))) {
				SelectedItem = item;
				Script.ExecuteEvent (OJK.N (43939), OJK.N (44349), null, 0);
			}

			GPL detail = this.CreateDetailItem (item, arguments);
			if (detail != null) {
				VZ.Q (detail, false);
				this.TKN (detail, animated);
			}
		}
		
		/// <summary>
		/// Builds the detail item for a tapped content item, or returns null. Client-only children
		/// are removed from ApplicationItem.Children for good. The remaining child count picks the
		/// controller: 0 gives no detail, 1 gives that child's ControllerType, more than 1 gives
		/// VLL. For example, two non-client children always open a VLL detail.
		/// </summary>
		protected virtual GPL CreateDetailItem (Pelvedor.CMSListContent item, VBL arguments)
		{
			if (item == null) {
				YK.QL (OJK.N (250851));
				return null;
			}

			ApplicationItem.KeyValue = item.Name;
			ApplicationItem.Children.RemoveAll (child => child.IsClientOnly);

			System.Type controllerType = null;
			switch (ApplicationItem.Children.Count) {
			case 0:
				return null;
			case 1:
				controllerType = ApplicationItem.Children.First ().ControllerType;
				break;
			default:
				controllerType = typeof (VLL);
				break;
			}

			if (this.Connector.CMSList == null)
				return null;

			GPL detail = QWL.Y (ApplicationItem, this.Connector.CMSList, item, controllerType);
			if (detail == null)
				return null;

			// Arguments are copied over the detail's own values, so a key that already exists is
			// replaced.
			if (arguments != null)
				foreach (KeyValuePair<string, object> pair in arguments)
					detail.Arguments [pair.Key] = pair.Value;

			if (detail.ControllerType == typeof (TVN) && string.IsNullOrWhiteSpace (detail [OJK.N (45771)]))
				detail [OJK.N (45771)] = GPL.OT (OJK.N (119815), new GPL[] { ApplicationItem });

			CSL.Q (detail, OJK.N (217442), ApplicationItem [OJK.N (217442)], true);
			CSL.Q (detail, OJK.N (217469), ApplicationItem [OJK.N (217469)], true);

			return detail;
		}

		protected virtual void Initialize ()
		{
			// The order matters: CreatePages runs before SetupSearch, and SetupSearch's
			// CreateSearchBar updates the switch button from the pages. If no templates exist yet
			// when the list page is made, ApplyTemplates later sets them only on the current page,
			// and only when that page is a THN.
			WSL.Q (this [OJK.N (119963)], SetTemplateProperty);
			this.CreatePages ();

			this.SetupSearch ();
			this.CreateTemplates ();
			this.LoadHeaderAsync ();

			UD += AllowReload;

			// Every page reports a selected item to OpenItem and a pull-to-refresh to ReloadData,
			// which calls Connector.Update(true).
			foreach (PUN page in this.pages) {
				page.ItemSelected = this.OpenItem;
				page.PullToRefreshHandler = this.ReloadData;
			}
		}

		protected virtual Task ReloadAsync ()
		{
			// ReloadAndWait blocks, so it runs on a pool thread. The task ends when the connector
			// finishes or fails, or after 30 seconds.
			return Task.Run (() => this.ReloadAndWait ());
		}
		
		protected virtual Task LoadHeaderAsync ()
		{
			return Task.Run (() => this.LoadHeader ());
		}

		protected virtual void OnWebserviceResult (object sender, CFN e)
		{
			// The handler removes itself first, so each subscription made in LoadHeader handles a
			// single result.
			if (sender is NTN webservice) {
				webservice.GF -= this.OnWebserviceResult;
				this.ApplyHeaderResult (webservice);
			}
		}

		protected virtual void ApplyHeaderResult (NTN webservice)
		{
			if (webservice == null)
				return;

			NAN result = webservice.Result;
			if (result == null)
				return;

			// The header id comes from a setting, and the result property is looked up by that
			// Guid's default string form. Only the first entry of the LJL, header.First, is bound
			// to headerTemplate, through BX.IL.
			Guid? headerId = BN.aem (this [OJK.N (250882)]);
			if (headerId.HasValue && this.headerTemplate != null) {
				var header = result.GetProperty (headerId.Value.ToString ()) as LJL;
				if (header != null)
					BX.IL (() => this.headerTemplate.DataBind (header.First, false));
			}
		}

		internal PUN GetPage (Pelvedor.Environment.DataListView view)
		{
			// Returns null when the view has no page, for example a map page on a list without
			// one.
			return this.pages.FirstOrDefault (page => page.ZPN == view);
		}

		/// <summary>
		/// A reload is needed only when all of these hold: a webservice is configured, UD has fired
		/// (reloadAllowed), the connector has loaded at least once (GFN is not MinValue), its last
		/// load is more than 5 minutes old, and the check on IsWebServiceRequestPending returns false. Example: if
		/// GFN is 10:00, the data counts as stale from 10:05 on.
		/// </summary>
		protected bool NeedsReload {
			get {
				NTN webservice = this.Webservice;
				if (webservice != null)
					if (this.reloadAllowed && this.dataConnector != null)
						if (this.dataConnector.DataAge != DateTime.MinValue)
							if (this.dataConnector.DataAge.AddMinutes (5) < DateTime.Now)
								return !Pelvedor.AppData.Services.IExternalCMSDataService.IsWebServiceRequestPending (webservice);

				return false;
			}
		}

		protected virtual bool CreateTemplates ()
		{
			// If either template exists, it returns true without rebuilding, so calls from
			// Initialize and from QKN build at most once. When neither definition exists, it
			// returns false and reads the settings again on every call.
			if (this.headerTemplate != null || this.extraTemplate != null)
				return true;

			string dataTemplate = this [OJK.N (250935)];
			QML header, extra;

			// With no header definition of its own and InheritTemplate set, the header definition
			// is taken from another NZN item found by QWL.Y, if there is one.
			if (string.IsNullOrEmpty (dataTemplate) && this.InheritTemplate) {
				GPL other = QWL.Y (ApplicationItem, typeof (NZN), false);
				if (other != null)
					dataTemplate = string.Format (OJK.N (250964), other [OJK.N (17417)]);
			}

			header = string.IsNullOrEmpty (dataTemplate) ? null : BML.LoadDefinition(dataTemplate);

			dataTemplate = this [OJK.N (251142)];
			extra = string.IsNullOrEmpty (dataTemplate) ? null : BML.LoadDefinition(dataTemplate);

			if (header != null || extra != null) {
				this.ApplyTemplates (header, extra);

				object context = ((OO)this).YIN;
				if (this.headerTemplate != null)
					this.headerTemplate.DataBind (context, false);
				if (this.extraTemplate != null)
					this.extraTemplate.DataBind (context, false);

				return true;
			}

			return false;
		}

		private void CreatePages ()
		{
			// With no enabled views, a single list page is used. Otherwise one page is made per
			// view, and List or any unmatched value makes a list page. Example: List and Map flags
			// with DefaultView Map give pages [THN, ZHN], with the map page current and the switch
			// button showing the List icon.
			if (this.EnabledViews.Count == 0) {
				this.AddListPage ();
				this.currentPage = this.pages.FirstOrDefault (page => page.ZPN == Pelvedor.Environment.DataListView.List);
				this.UpdateViewSwitchButton ();

				return;
			}

			foreach (var view in this.EnabledViews) {
				switch (view) {
				case Pelvedor.Environment.DataListView.Map:
					this.AddMapPage ();
					break;
				case Pelvedor.Environment.DataListView.Graph:
					this.AddGraphPage ();
					break;
				case Pelvedor.Environment.DataListView.CoverFlow:
					this.AddCoverFlowPage ();
					break;
				case Pelvedor.Environment.DataListView.JavaScript:
					this.AddJavaScriptPage ();
					break;
				case Pelvedor.Environment.DataListView.Pager:
					this.AddPagerPage ();
					break;
				default:
					this.AddListPage ();
					break;
				}
			}

			this.currentPage = this.pages.FirstOrDefault (this.IsDefaultPage) ?? this.pages.FirstOrDefault ();
			this.UpdateViewSwitchButton ();
		}

		private NTN FindWebservice (Guid id)
		{
			// Guid.Empty returns null without a lookup. The log entry is written only when no
			// application info is available, not when the id is missing from Webservices.
			if (object.Equals (Guid.Empty, id))
				return null;

			Pelvedor.ApplicationInfo info = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ().G;
			if (info != null)
				return info.Webservices.FirstOrDefault (webservice => webservice.OT == id);

			YK.QL (OJK.N (251171), id);
			return null;
		}

		protected virtual void SetupSearch ()
		{
			// Priority order: an existing bar stops here. Next, a webservice with searchable
			// parameters gets a parameter bar. If search is disabled or has no fields, nothing is
			// shown. Fields starting with the prefix become a parameter bar for the parameters
			// they name. Anything else gets the text search bar.
			if (this.HasFilterBar)
				return;

			NTN webservice = this.FindWebservice (BN.ael (this [OJK.N (198902)]));
			if (webservice != null) {
				var searchable = webservice.OT.Where (parameter => parameter.IsSearchable).ToList ();
				if (searchable.Count > 0) {
					this.ShowParameterBar (webservice, searchable);
					return;
				}
			}

			if (!this.SearchEnabled || string.IsNullOrEmpty (this.SearchFields) && string.IsNullOrEmpty (this.SearchLookupFields))
				return;

			string[] fields = this.SearchFields.Split (new string [] { OJK.N (88275) }, StringSplitOptions.RemoveEmptyEntries);

			if (fields.Any (field => field.Trim ().StartsWith (OJK.N (577582), StringComparison.OrdinalIgnoreCase)) && webservice != null) {
				// The prefix is removed by cutting its length off the start of the field. The
				// resulting names are matched against parameter names ignoring case.
				var names = fields.Select (field => field.Trim ())
					.Select (field => field.IndexOf (OJK.N (577582), StringComparison.OrdinalIgnoreCase) >= 0 ? field.Substring (OJK.N (577582).Length) : field)
					.ToList ();
				var parameters = webservice.OT.Where (parameter => names.Contains (parameter.Name, StringComparer.OrdinalIgnoreCase)).ToList ();
				if (parameters != null && parameters.Count > 0) {
					this.ShowParameterBar (webservice, parameters);
					return;
				}
			}

			this.ShowSearchBar ();
		}

		/// <summary>
		/// Flips favorites-only mode on the connector, calls IKN, then refreshes the pages with the
		/// new result.
		/// </summary>
		protected override void JKN ()
		{
			if (this.Connector != null) {
				this.Connector.ShowOnlyFavorites = !this.Connector.ShowOnlyFavorites;
				this.IKN ();
			}

			Task refresh = this.RefreshAsync ();
		}

		protected override T LKN<T> ()
		{
			T result = base.LKN<T> ();

			// Runs only when the base returns an XVN. ApplyGrouping runs after ApplyIndexGrouping,
			// so when both set a GroupByExpression, ApplyGrouping's one is kept.
			if (result is XVN connector) {
				connector.ApplicationItem = ApplicationItem;

				ApplySortFields (connector, ApplicationItem);
				ApplyIndexGrouping (connector, ApplicationItem);
				ApplyGrouping (connector, ApplicationItem);

				this.dataConnector = connector;
			}

			return result;
		}

		private PUN GetNextPage ()
		{
			// Logs and returns null when there is no current page. With one page the current page
			// is returned. Otherwise the index wraps: with three pages, index 2 leads to index 0.
			if (this.currentPage == null || this.pages.Count < 1) {
				YK.V (OJK.N (251254));
				return null;
			}

			if (this.pages.Count == 1)
				return this.currentPage;

			int index = this.pages.IndexOf (this.currentPage);
			if (index < this.pages.Count - 1)
				return this.pages [index + 1];
			else
				return this.pages [0];
		}

		private void OnRefreshRequested ()
		{
			Task refresh = this.RefreshAsync ();
		}

		protected Task RefreshAsync ()
		{
			// Returns null instead of a task while a refresh is queued. Callers in this class
			// discard the returned task.
			if (this.refreshPending)
				return null;
			this.refreshPending = true;

			var task = Task.Run (() => this.RefreshPages ());
			task.ConfigureAwait (false);
			return task;
		}

		/// <summary>
		/// Forces a reload on first display in three cases. The first is when webservice.OT is
		/// true. The second is when the webservice's refresh interval is over 5 seconds and more
		/// time than that has passed since GetLastSuccessfulUpdateDateTime. The third is when the data table is not
		/// shared with another item and a parameter is bound, and in that case only outside a
		/// live-view session.
		/// </summary>
		protected virtual bool ShouldReload ()
		{
			NTN webservice = this.Webservice;
			if (webservice != null && webservice.OT)
				return true;

			if (webservice != null && webservice.OT.HasValue)
				if (webservice.OT.Value.TotalSeconds > 5)
					if ((DateTime.Now - Pelvedor.AppData.Services.IExternalCMSDataService.GetLastSuccessfulUpdateDateTime (webservice)).TotalSeconds > webservice.OT.Value.TotalSeconds)
						return true;

			// Outside a live-view session this returns true, and inside one false. The condition
			// needs the webservice to exist and to have at least one bound parameter.
			if (!CSL.Q (ApplicationItem, new System.Func<GPL, bool> (this.HasSameDataTable)) && webservice != null && webservice.OT.Any (parameter => parameter.IsParameterBound))
				return !UBL.InLiveviewSession;

			return false;
		}

		internal override void QLN ()
		{
			base.QLN ();
		}

		private void OnFilterApplied (object result)
		{
			// An exception is only logged; the pages are refreshed anyway.
			if (result is Exception error)
				YK.H (error);

			Task refresh = this.RefreshAsync ();
		}

		private void OnSearchTextChanged (string text)
		{
			Task refresh = this.RefreshAsync ();
		}

		private void OnReloadRequested ()
		{
			Task refresh = this.RefreshAsync ();
		}

		protected override void SQN (ICollection<Pelvedor.CMSListContent> items)
		{
			base.SQN (items);

			Task refresh = this.RefreshAsync ();
		}
		
		/// <summary>
		/// After switching, the button shows the view one step ahead. Example: with pages [List,
		/// Map, CoverFlow] and List current, Map becomes current and the button shows the CoverFlow
		/// icon.
		/// </summary>
		protected void SwitchToNextView ()
		{
			PUN next = this.GetNextPage ();
			if (next != null) {
				PUN previous = this.currentPage;

				this.currentPage = next;
				this.DisplayCurrentPage (previous);

				PUN following = this.GetNextPage ();
				if (following != null)
					this.SetViewSwitchButton (true, following.ZPN);
			}
		}

		private void UpdateViewSwitchButton ()
		{
			// The button is shown only with more than one page and a next page. Otherwise it is
			// hidden, and the List value passed along is ignored.
			if (this.pages.Count > 1) {
				PUN next = this.GetNextPage ();

				if (!Pelvedor.AndroidExtensions.T (next)) {
					this.SetViewSwitchButton (true, next.ZPN);
					return;
				}
			}
			
			this.SetViewSwitchButton (false, Pelvedor.Environment.DataListView.List);
		}
		
		protected string BuildMailBody ()
		{
			// Each regex match in the mail template is replaced by FormatMatch's text, which is
			// built from the favorite items. A fixed string is then removed from the result.
			var body = Regex.Replace (this [OJK.N (251331)], OJK.N (251348), this.FormatMatch);
			return body == null ? string.Empty : body.Replace (OJK.N (2754), "");
		}

		private void AddMapPage ()
		{
			this.pages.Add (new ZHN (this.Connector) {
				RetainInstance = true
			});
		}

		private void AddListPage ()
		{
			var listPage = new THN (this.Connector, this.headerTemplate, this.extraTemplate)
			{
				TemplatePropertyName = OJK.N (17417)
			};
			listPage.YIN = this.EmptyText;
			listPage.RetainInstance = true;
			listPage.TopImage = this.air ();
			// The indexer is enabled from one lookup over two keys, or when either of two grouping
			// settings is non-blank. These are the settings ApplyGrouping checks.
			listPage.IsIndexerEnabled = BN.W (this [new string[] { OJK.N (251467), OJK.N (251500) }]) || !string.IsNullOrWhiteSpace (this [OJK.N (251523)]) || !string.IsNullOrWhiteSpace (this [OJK.N (251544)]);
			this.pages.Add (listPage);
		}

		private void AddGraphPage ()
		{
			this.pages.Add (new GUN (this.Connector) {
				RetainInstance = true
			});
		}

		private void AddCoverFlowPage ()
		{
			this.pages.Add (new WUN (this.Connector) {
				RetainInstance = true,
				cd_ = this.EmptyText
			});
		}

		private void AddJavaScriptPage ()
		{
			this.pages.Add (new UUN (this.Connector) {
				RetainInstance = true
			});
		}

		private void AddPagerPage ()
		{
			this.pages.Add (new EHN (this.Connector) {
				RetainInstance = true,
				TemplatePropertyName = OJK.N (17417)
			});
		}

		/// <summary>
		/// Template views are built with HI.BuildView. Only the current page gets them, and only
		/// when it is a THN; other list pages keep what they were built with.
		/// </summary>
		private void ApplyTemplates (QML header, QML extra)
		{
			if (header != null) {
				this.headerTemplate = HI.BuildView(header, ((OO)this).Context, (Android.Views.View) null, ((OO)this).Theme, this);
				if (this.currentPage is THN listPage)
					listPage.YIN = this.headerTemplate;
			}
			if (extra != null) {
				this.extraTemplate = HI.BuildView(extra, ((OO)this).Context, (Android.Views.View) null, ((OO)this).Theme, this);
				if (this.currentPage is THN listPage)
					listPage.SIN = this.extraTemplate;
			}
		}

		private void OpenSingleItem (Pelvedor.CMSListContent item)
		{
			try {
				GPL detail = this.CreateDetailItem (item, null);
				if (detail != null) {
					// The detail from BX.agw gets ApplicationItem's OT.C. If raising GLL throws,
					// the list refreshes instead of opening the item.
					detail = BX.agw (detail);
					detail.OT.C = ApplicationItem.OT.C;
					try {
						WG.Q<EJN> (this.GLL, this, () => new EJN (this.ApplicationItem, detail));
					} catch {
						Task refresh = this.RefreshAsync ();
					}
				}
			} catch (Exception ex) {
				YK.U (ex);
			}
		}

		private void ShowSearchBar ()
		{
			// Leaves when the connector has no CMSList yet or a bar already exists. SetupSearch
			// runs again after every RefreshPages, so the bar is made once the list has loaded.
			if (this.Connector.CMSList == null || this.filterBar != null) {
				YK.H (OJK.N (251567));
				return;
			}

			BX.IL (() => this.CreateSearchBar ());
		}

		private void ShowParameterBar (NTN webservice, List<Pelvedor.DataModel.WSInputParameter> parameters)
		{
			// The bar's initial value and binding come from the first parameter only. Its LP event
			// runs the webservice. When the list is empty no bar is made here, and ShowFilterBar
			// ignores a null bar.
			if (parameters.Count > 0) {
				this.filterBar = new UB (((OO)this).Context, ApplicationItem.OT);
				this.filterBar.SIN = BN.aeo (parameters.FirstOrDefault ().Value ?? parameters.FirstOrDefault ().DefaultValue);
				this.filterBar.YIN.ParameterBinding = parameters.FirstOrDefault ();
				this.filterBar.LP += () => webservice.Execute ();
			}

			this.ShowFilterBar (this.filterBar);
		}

		private void DisplayCurrentPage (PUN previous)
		{
			if (this.displayedPage != this.currentPage)
				if (!Pelvedor.AndroidExtensions.T (this)) {
					this.displayedPage = this.currentPage;
					Pelvedor.AndroidExtensions.DisplayAt<PUN> (this.currentPage, this, 2131493062, -1, -1, false, null);
				}
		}

		private void SetViewSwitchButton (bool visible, Pelvedor.Environment.DataListView view)
		{
			if (Pelvedor.AndroidExtensions.aje (this.viewSwitchButton))
				return;

			if (visible) {
				Drawable icon = this.GetViewIcon (view, UG.Q (Color.Black, 0.8f));

				if (!Pelvedor.AndroidExtensions.T (icon))
					this.viewSwitchButton.SetImageDrawable (icon);

				this.viewSwitchButton.Visibility = Android.Views.ViewStates.Visible;
			} else
				this.viewSwitchButton.Visibility = Android.Views.ViewStates.Gone;
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

			this.pages.ForEach (page => page.ApplyTheme ());
		}

		/// <summary>
		/// True only when some page that is a VEL reports PTN and ApplicationItem has at least one
		/// child.
		/// </summary>
		public bool PTN {
			get {
				if (this.pages != null)
					if (this.pages.Any (page => page is VEL pageWithPtn && pageWithPtn.PTN))
						return this.ApplicationItem.Children.Count > 0;

				return false;
			}
		}

		public bool JTN {
			get { return this.jtnValue; }
			// The value is stored and passed on to every page that is a VEL. WNN acts only while
			// it is true.
			set {
				this.jtnValue = value;
				this.pages.ForEach (page => {
					if (page is VEL pageWithJtn)
						pageWithJtn.JTN = value;
				});
			}
		}

		internal static void ApplyIndexGrouping (XVN connector, GPL item)
		{
			PEL.Q (OJK.N (251672), connector);
			PEL.Q (OJK.N (106598), item);

			string indexField = item [OJK.N (251544)];
			if (string.IsNullOrEmpty (indexField))
				return;
			// Items are grouped by NDL.I of the index field's value. A null or empty value uses
			// the text at AK.J for the same key.
			connector.GroupByExpression = content => {
				string value = BN.aeo (content.GetValue (indexField)) ?? AK.J [OJK.N (302836)];
				if (string.IsNullOrEmpty (value))
					value = AK.J [OJK.N (302836)];
				return NDL.I (value);
			};
		}

		internal static void ApplyGrouping (XVN connector, GPL item)
		{
			PEL.Q (OJK.N (251672), connector);
			PEL.Q (OJK.N (106598), item);

			// DistinctField is set every time, even when the setting is empty.
			connector.DistinctField = item [OJK.N (251699)];

			if (BN.W (item [OJK.N (251500)]) || (!string.IsNullOrEmpty (item [OJK.N (251544)]) || !string.IsNullOrEmpty (item [OJK.N (251523)]))) {
				string groupField = GSL.Q (item [OJK.N (251523)], item [OJK.N (251544)]);
				if (string.IsNullOrEmpty (groupField)) {
					YK.H (OJK.N (251726));
					return;
				}

				bool alphabetical = BN.W (GSL.Q (item [OJK.N (251821)], OJK.N (15054)));

				// A value that is a List<object> falls into the empty-string group. With
				// alphabetical grouping, the text goes through THN.SIN before it is used as the
				// key.
				connector.GroupByExpression = content => {
					object value = content.GetValue (groupField);
					string text = value is List<object> ? string.Empty : BN.aeo (value);
					return alphabetical ? THN.SIN (text) : text;
				};
			}
		}

		internal static void ApplySortFields (XVN connector, GPL item)
		{
			PEL.Q (OJK.N (251672), connector);
			PEL.Q (OJK.N (106598), item);

			// The sort setting is split on two separators, and empty entries are dropped before
			// the fields reach VJN.
			string [] fields = GSL.Q (item [OJK.N (68111)], string.Empty).Split (new string [] { OJK.N (88275), OJK.N (4046) }, StringSplitOptions.RemoveEmptyEntries);

			connector.VJN (fields);
		}

		private static void OpenFirstItem (NZN list, VBL arguments, bool animated)
		{
			// The groups are flattened in order and the first item is opened. Nothing is opened
			// when the result holds no items.
			Pelvedor.CMSListContent first = list.Connector.GetResult ().SelectMany (group => group.ToList ()).FirstOrDefault ();
			if (first != null)
				list.OpenItem (first, arguments, animated);
		}

		internal override Pelvedor.Scripting.Scope QKN ()
		{
			// This call can build the templates before Initialize does. When they exist, the
			// script scope wraps the base scope together with extraTemplate.
			if (this.CreateTemplates ())
				return new SML (base.QKN (), this.extraTemplate);
			
			return base.QKN ();
		}

		[ZN ("Filter", false)]
		internal static string GetScriptFilter (GPL item)
		{
			// Reads the filter setting straight from the item, so no NZN instance is needed.
			// SetScriptFilter writes the same setting.
			PEL.Q (OJK.N (46366), item);
			return item [OJK.N (98785)];
		}

		[ZN ("Filter", true)]
		internal static void SetScriptFilter (GPL item, string value)
		{
			PEL.Q (OJK.N (46366), item);
			item [OJK.N (98785)] = value;
		}

		[GN ("DataList")]
		[ZN ("DataList", false)]
		internal static LJL GetScriptDataList (GPL item)
		{
			PEL.Q (OJK.N (46366), item);

			// Returns null if the item has no connector, the connector has no groups, or it has no
			// source list. Otherwise the grouped items are flattened and combined with the source
			// by QWL.Y.
			XVN connector = Pelvedor.Widgets.DataList.DLExtensions.N (item);
			if (connector != null) {
				var groups = connector.QIN ();
				if (groups != null) {
					LJL source = connector.YIN;
					if (source != null) {
						List<Pelvedor.CMSListContent> items = groups.SelectMany (group => group.ToList ()).ToList ();
						return QWL.Y (source, items);
					}
				}
			}
			return null;
		}

		internal override void WNN (object target)
		{
			// Only while JTN is true: a content target is passed to every page that is a PVN.
			if (this.JTN)
				if (target is Pelvedor.CMSListContent content)
					this.pages.ForEach (page => (page as PVN)?.Q (content));
		}

		private void DetachViewSwitch (Android.Widget.ImageButton button)
		{
			button.Click -= this.OnViewSwitchClick;
		}

		private void AttachOc (OC source)
		{
			source.BJ += this.SIN;
		}

		private void DetachOc (OC source)
		{
			source.BJ -= this.SIN;
		}

		private void SetTemplateProperty (string value)
		{
			this [OJK.N (17417)] = value;
		}

		private void AllowReload (object sender, System.EventArgs e)
		{
			this.reloadAllowed = true;
		}

		private void ReloadData ()
		{
			this.Connector.Update (true);
		}

		private void ReloadAndWait ()
		{
			// Each handler removes itself before signaling, which is why it is first declared as
			// null so the lambda can refer to itself. The wait blocks the calling thread for up to
			// 30 seconds.
			var done = new ManualResetEvent (false);
			LCL loaded = null;
			loaded = () => {
				this.Connector.UpdateCompleted -= loaded;
				done.Set ();
			};

			NWL failed = null;
			failed = error => {
				this.Connector.UpdateFailed -= failed;
				done.Set ();
			};

			this.Connector.UpdateCompleted += loaded;
			this.Connector.UpdateFailed += failed;

			this.Connector.Update (true);
			done.WaitOne (TimeSpan.FromSeconds (30));
		}

		private void LoadHeader ()
		{
			try {
				Guid? id = BN.aem (this [OJK.N (251860)]);
				if (id.HasValue) {
					NTN webservice = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.amp (id.Value);
					if (webservice != null) {
						// The handler is added before the webservice call so a result raised
						// during the call is caught. ApplyHeaderResult then runs at once in case a
						// result is already there. Errors are only logged.
						webservice.GF += this.OnWebserviceResult;
						webservice.OT (true);
						this.ApplyHeaderResult (webservice);
					}
				}
			} catch (Exception ex) {
				YK.H (ex);
			}
		}

		private bool IsDefaultPage (PUN page)
		{
			return page.ZPN == this.DefaultView;
		}
		
		private void RefreshPages ()
		{
			try {
				// The flag is cleared first, so a request arriving while this refresh runs
				// schedules another one.
				this.refreshPending = false;

				bool firstLoad = false;
				if (!this.firstLoadHandled) {
					this.firstLoadHandled = true;
					firstLoad = true;
				}

				var groups = this.Connector.GetResult ();
				// Single-item skip: only on the first load, outside favorites-only mode, with
				// SkipSingleItem set and at least one non-client-only child. Exactly one item
				// opens it and returns without feeding the pages. Null groups clear
				// firstLoadHandled so the next refresh checks again.
				if (firstLoad && !this.Connector.ShowOnlyFavorites && this.SkipSingleItem && ApplicationItem.Children.Where (child => !child.IsClientOnly).Count () > 0) {
					if (groups != null) {
						List<Pelvedor.CMSListContent> items = groups.SelectMany (group => group.ToList ()).ToList ();
						if (items.Count == 1) {
							this.OpenSingleItem (items.First ());
							return;
						}
					} else
						this.firstLoadHandled = false;
				}

				// The current page gets the groups first, then every other page.
				PUN current = this.currentPage;
				if (current != null)
					this.currentPage.YIN (groups);
				
				foreach (PUN page in this.pages)
					if (page != current)
						page.YIN (groups);

				Pelvedor.UIManager.Execute (() => this.SetupSearch (), this);
			} catch (Exception ex) {
				YK.U (ex);
			}
		}

		private bool HasSameDataTable (GPL item)
		{
			// Two items share a data table when the setting matches, ignoring case.
			return string.Equals (this [OJK.N (198902)], item [OJK.N (198902)], StringComparison.OrdinalIgnoreCase);
		}

		private string FormatMatch (Match match)
		{
			// Returns empty text when there is no connector or no list. Otherwise the match's
			// named group builds a formatter that is applied to each favorite item in order, and
			// the results are joined.
			if (this.Connector == null || this.Connector.CMSList == null)
				return string.Empty;

			var formatter = new IYL (match.Groups [OJK.N (18468)].Value);

			var builder = new StringBuilder ();

			foreach (var content in this.Connector.CMSList.Where (item => item.IsFavorite))
				builder.Append (formatter.JL (content));

			return builder.ToString ();
		}

		private void CreateSearchBar ()
		{
			try {
				// Leaves without creating a bar when AndroidExtensions.T reports this list.
				if (Pelvedor.AndroidExtensions.T (this))
					return;

				this.UpdateViewSwitchButton ();

				var searchBar = new WC (((OO)this).Context, ApplicationItem.OT);
				searchBar.IJ += this.OnSearchItemSelected;
				searchBar.QP += this.OnSearchTextChanged;

				// The connector's SearchFilter comes from the bar, built from the connector's list
				// and both field settings split on the same separator. Errors are passed to
				// AndroidExtensions.Debug.
				this.dataConnector.SearchFilter = searchBar.YIN (this.dataConnector.CMSList, this.SearchFields.Split (new string [] { OJK.N (88275) }, StringSplitOptions.RemoveEmptyEntries),
					this.SearchLookupFields.Split (new string [] { OJK.N (88275) }, StringSplitOptions.RemoveEmptyEntries));

				this.ShowFilterBar (searchBar);
			} catch (Exception ex) {
				Pelvedor.AndroidExtensions.Debug (ex, null, true, false);
			}
		}

		private void OnSearchItemSelected (GPL item)
		{
			Pelvedor.UIManager.StartActivity (item, new System.Action<OO> (this.YIN));
		}
	}
}
