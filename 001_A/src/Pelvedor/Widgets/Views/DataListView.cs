/*
 * Shows one data source through several interchangeable fragments (list, map, graph, cover flow,
 * JavaScript, pager) and cycles between them with an image button. On its first JLL call it builds
 * the fragments from the configured views, creates a filter, loads templates and a linked
 * webservice result, and hands each fragment the selection and refresh callbacks. Later JLL calls
 * either call DataSource.RN(true) when IsDataExpired holds or queue LoadData, which runs on a
 * worker thread, gives the grouped rows to the visible fragment first and may open the only row
 * directly. Event handlers and action-bar buttons are added in JLL and removed in GLL, each pair
 * guarded so nothing is attached twice. Settings are read and written as strings through the
 * widget's indexer.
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
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using A;

namespace Pelvedor.Widgets.Views
{
	[AGE("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	[KGE("DataList")]
	[KGE("Lijst")]
	[KGE("Lijst", 1)]
	internal partial class DataListView : KR<CMSListContent>, QDE, FR, VW, OCE
	{
		#region Private fields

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
		/// Set by ShowFilterView; once non-null, CreateFilter and CreateSearchFilter stop creating
		/// another filter.
		/// </summary>
		YX filterView;
		ImageButton imageButton;
		View mailButton;
		/// <summary>
		/// Makes the one-time setup in JLL run only on the first call.
		/// </summary>
		bool dataListCreated;
		/// <summary>
		/// Pairs InitializeEvents with UninitializeEvents so handlers are never attached or
		/// detached twice.
		/// </summary>
		bool isEventsInitialized;
		/// <summary>
		/// The fragment last passed to DisplayAt; currentView is the selected one, and DisplayAt
		/// runs only when the two differ.
		/// </summary>
		SNE displayedView;
		bool showFavoritesActive;
		bool showMailButton;
		bool showFavoritesInactive;
		protected SNE currentView;
		/// <summary>
		/// Cached data source, filled either by the DataSource getter or by the AOL override.
		/// </summary>
		OQL dataSource;
		List<OM.DataListView> availableViews;
		/// <summary>
		/// Set once the skip-single-item check in LoadData has run; cleared again when that check
		/// found no groups, so the next load retries it.
		/// </summary>
		bool singleItemChecked;
		/// <summary>
		/// Set by the PQ handler added in InitializeWidget; IsDataExpired only reports expiry after
		/// this is true.
		/// </summary>
		bool wasRestarted;
		/// <summary>
		/// Stops a second LoadData from being queued while one is pending; LoadData clears it on
		/// entry, so a request made during a load queues a new run.
		/// </summary>
		bool backgroundDataLoadingStarted;
		protected XIL itemTemplate;
		protected XIL headerTemplate;
		protected Action<CMSListContent> itemSelected;
		protected Func<CMSListContent, bool> pullToRefreshHandler;
		bool selectionForwardingEnabled;
		/// <summary>
		/// Positions recorded when the buttons are removed, so UpdateActionButtons adds them back
		/// at the same place; -1 until a removal has been recorded.
		/// </summary>
		int favoriteButtonIndex = -1;
		int mailButtonIndex = -1;
		/// <summary>
		/// One fragment per entry of AvailableViews, in that order; the order is the cycling order
		/// of the power button.
		/// </summary>
		readonly List<SNE> fragments = new List<SNE>();
		#endregion

		#region Constructor
		public DataListView()
			: base(2130903089, 2131427447)
		{
		}

		/// <summary>
		/// Xamarin.Android needs this constructor to wrap an existing Java object in a managed
		/// instance.
		/// </summary>
		protected DataListView(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
		#endregion

		#region Public events

		public event EventHandler<IPL> OHE;

		#endregion

		#region Protected and private members

		protected bool HasFilterView
		{
			get { return this.filterView != null; }
		}

		internal override bool KOL
		{
			get { return false; }
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			if (AndroidExtensions.abd(view))
				return;

			//get the button that switches between the available views
			this.imageButton = ((PW)this).WSL<ImageButton>(2131427509);
			if (!AndroidExtensions.abd(this.imageButton))
			{
				this.imageButton.Click += OnPowerButtonClick;
				this.imageButton.SetBackgroundDrawable(CIE.V(2130837631));
				imageButton.SetPadding(2, 2, 2, 2);
				imageButton.SetScaleType(ImageView.ScaleType.CenterInside);
				// Hidden at first; UpdatePowerButton shows it only when there is more than one
				// fragment.
				this.imageButton.Visibility = ViewStates.Gone;
			}
			base.OnViewCreated(view, savedInstanceState);
		}

		/// <summary>
		/// Events are attached before any loading starts, so the loading handlers can hide the
		/// activity indicator. On the first call the widget is built, the current fragment
		/// displayed and OML called with the ShouldReloadData result. Later calls use
		/// DataSource.RN(true) when the data has expired and otherwise queue LoadData. Action
		/// buttons are refreshed in every case.
		/// </summary>
		public override void JLL()
		{
			base.JLL();
			InitializeEvents();
			if (!this.dataListCreated)
			{
				this.dataListCreated = true;
				this.InitializeWidget();

				// Applied only when no fragment is of the ZKE type that AddMapFragment creates.
				if (!this.fragments.Any(f => f.GetType() == typeof(ZKE)))
					AndroidExtensions.X<ImageButton>(this.imageButton, 10);

				if (this.displayedView != this.currentView)
				{
					this.displayedView = this.currentView;
					AndroidExtensions.DisplayAt<SNE>(this.currentView, this, 2131427508, -1, -1, false, null);
				}

				ShowActivityIndicator(null);
				this.OML<object>(null, this.ShouldReloadData()).ConfigureAwait(false);
			}
			else if (this.IsDataExpired)
			{
				this.DataSource.RN(true);
			}
			else
				this.StartBackgroundDataLoading();

			this.UpdateActionButtons();
		}

		/// <summary>
		/// Undoes JLL in reverse: buttons are removed while IsShown still holds, then handlers are
		/// detached, then the indicator is hidden before the base call.
		/// </summary>
		public override void GLL()
		{
			this.DisableActionButtons();
			this.UninitializeEvents();
			HideActivityIndicator();

			base.GLL();
		}

		internal override void CML()
		{
			base.CML();
			HideActivityIndicator();
		}

		/// <summary>
		/// Existing buttons are removed first so they are not added twice. DOL sets the two
		/// favorite flags as opposites, so at most one favorite button is added; when one is, the
		/// info button is removed.
		/// </summary>
		private void UpdateActionButtons()
		{
			if (!IsShown || AndroidExtensions.abd(AMActionBar))
				return;

			this.DisableActionButtons();

			if (this.showFavoritesActive)
			{
				LI = AndroidExtensions.R<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, OIL, 34, this.favoriteButtonIndex), AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}
			else if (this.showFavoritesInactive)
			{
				LI = AndroidExtensions.R<View>(AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, OIL, 34, this.favoriteButtonIndex), AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}

			if (this.showMailButton)
				this.mailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, this.SendFavoritesByMail, 34, this.mailButtonIndex);
		}

		void DisableActionButtons()
		{
			if (!IsShown || AndroidExtensions.abd(AMActionBar))
				return;

			var popup = SP.RO.W as PHE;
			if (popup != null)
				popup.USL();

			//first store the position of the buttons, so they are added at the same place again
			if (LI != null)
				this.favoriteButtonIndex = TOE.O(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), this.favoriteButtonIndex);

			if (this.mailButton != null)
				this.mailButtonIndex = TOE.O(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), this.mailButtonIndex);
		}

		/// <summary>
		/// A template exists only after InitializeTemplates found template text, so each one is
		/// checked before Script is assigned.
		/// </summary>
		protected override void JOL()
		{
			base.JOL();

			if (this.headerTemplate != null)
				this.headerTemplate.VE = Script;

			if (this.itemTemplate != null)
				this.itemTemplate.VE = Script;
		}

		/// <summary>
		/// The list fragment was built in AddListFragment with whatever templates existed then, so
		/// new templates are also pushed into the current fragment when it is a BKE.
		/// </summary>
		void SetTemplates(MIL itemData, MIL headerData)
		{
			if (itemData != null)
			{
				this.itemTemplate = QD.LE(itemData, ((PW)this).WSL, (View)null, ((PW)this).WSL, this);
				if (this.currentView is BKE)
					(this.currentView as BKE).WSL = this.itemTemplate;
			}

			if (headerData != null)
			{
				this.headerTemplate = QD.LE(headerData, ((PW)this).WSL, (View)null, ((PW)this).WSL, this);
				if (this.currentView is BKE)
					(this.currentView as BKE).SSL = this.headerTemplate;
			}
		}

		/// <summary>
		/// The favorite flags are opposites of ShowOnlyFavorites, so exactly one favorite button is
		/// wanted. When the widget is not shown, the next JLL call applies them through
		/// UpdateActionButtons.
		/// </summary>
		protected override void DOL()
		{
			if (!NOL)
				return;

			this.showFavoritesActive = this.DataSource.ShowOnlyFavorites;
			this.showFavoritesInactive = !this.DataSource.ShowOnlyFavorites;
			this.showMailButton = this.IsMailEnabled;
			if (IsShown)
				this.UpdateActionButtons();
		}

		void SendFavoritesByMail()
		{
			string body = this.BuildMailBody();
			// The body is parsed as HTML with Html.FromHtml; every other argument to OME.H is an
			// empty string.
			StartActivity(OME.H(string.Empty, string.Empty, Html.FromHtml(body), string.Empty));
		}

		void OnPowerButtonClick(object sender, EventArgs e)
		{
			this.ShowNextView();
		}

		private void AddListFragment()
		{
			var fragment = new BKE(this.DataSource, this.itemTemplate, this.headerTemplate);
			fragment.TemplatePropertyName = GPO.O(85249);
			fragment.WSL = this.HeaderField;
			// RetainInstance is the Android Fragment flag that keeps the instance across
			// configuration changes, so each fragment keeps its state and data.
			fragment.RetainInstance = true;
			fragment.TopImage = wr();

			string indexField = this[new string[] { GPO.O(156327), GPO.O(156360) }];
			// The indexer is enabled by the same three settings that make SetDistinctExpression
			// group rows by an index field.
			fragment.IsIndexerEnabled = A.GOL.U(indexField)
				|| !string.IsNullOrWhiteSpace(this[GPO.O(156383)])
				|| !string.IsNullOrWhiteSpace(this[GPO.O(156404)]);

			this.fragments.Add(fragment);
		}

		private void AddMapFragment()
		{
			var fragment = new ZKE(this.DataSource);
			fragment.RetainInstance = true;
			this.fragments.Add(fragment);
		}

		private void AddGraphFragment()
		{
			var fragment = new HKE(this.DataSource);
			fragment.RetainInstance = true;
			this.fragments.Add(fragment);
		}

		private void AddCoverFlowFragment()
		{
			var fragment = new JNE(this.DataSource);
			fragment.RetainInstance = true;
			fragment.bn_ = this.HeaderField;
			this.fragments.Add(fragment);
		}

		private void AddJavaScriptFragment()
		{
			var fragment = new LKE(this.DataSource);
			fragment.RetainInstance = true;
			this.fragments.Add(fragment);
		}

		private void AddPagerFragment()
		{
			var fragment = new EFE(this.DataSource);
			fragment.RetainInstance = true;
			fragment.TemplatePropertyName = GPO.O(85249);
			this.fragments.Add(fragment);
		}

		/// <summary>
		/// Only the first parameter is bound to the filter view, and its text comes from Value or,
		/// when that is null, DefaultValue. The TN event runs the webservice again. With an empty
		/// list nothing is created here, and ShowFilterView gets whatever filterView already holds.
		/// </summary>
		private void CreateParameterFilter(LHL webservice, List<WSInputParameter> parameters)
		{
			if (parameters.Count > 0)
			{
				this.filterView = new YX(((PW)this).WSL, ApplicationItem.OP);

				var parameter = parameters.FirstOrDefault();
				object value = parameter.Value ?? parameter.DefaultValue;
				this.filterView.SSL = A.GOL.amv(value);
				this.filterView.WSL.ParameterBinding = parameter;
				this.filterView.TN += () => webservice.Execute();
			}
			this.ShowFilterView(this.filterView);
		}

		/// <summary>
		/// Logs and stops when the data source has no table or a filter already exists; otherwise
		/// InitializeSearchFilter is passed to AV.GE.
		/// </summary>
		private void CreateSearchFilter()
		{
			if (this.DataSource.WSL == null || this.filterView != null)
			{
				QXL.HE(GPO.O(156427), new object[0]);
				return;
			}
			AV.GE(this.InitializeSearchFilter);
		}

		private void ShowFilterView(YX view)
		{
			if (view == null)
				return;

			// Storing the view here makes HasFilterView true, which blocks any later filter
			// creation.
			this.filterView = view;
			view.WSL = this.EmptyText;
			var container = EI.FindViewById<FrameLayout>(2131427507);
			container.AddView(view);
			container.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Used by LoadData when the list holds exactly one row. The child item gets the widget's
		/// OP.Q value and is raised through OHE. When raising it throws, the list is loaded
		/// instead, so the screen is not left empty.
		/// </summary>
		private void OpenItem(CMSListContent model)
		{
			try
			{
				var item = this.PrepareChildItem(model, null);
				if (item != null)
				{
					item = AV.vs(item);
					item.OP.Q = ApplicationItem.OP.Q;
					try
					{
						TOE.H<IPL>(this.OHE, this, () => new IPL(this.ApplicationItem, item));
					}
					catch
					{
						this.StartBackgroundDataLoading();
					}
				}
			}
			catch (Exception ex)
			{
				QXL.Z(ex);
			}
		}

		private void ShowFragment(SNE previous)
		{
			// Same guard as in JLL, with the extra condition that AndroidExtensions.Q(this) is
			// false.
			if (this.displayedView != this.currentView && !AndroidExtensions.Q(this))
			{
				this.displayedView = this.currentView;
				AndroidExtensions.DisplayAt<SNE>(this.currentView, this, 2131427508, -1, -1, false, null);
			}
		}

		private void ShowPowerButton(bool visible, OM.DataListView nextView)
		{
			if (AndroidExtensions.abd(this.imageButton))
				return;

			if (visible)
			{
				// The icon shows the view the button switches to, not the current one.
				Drawable icon = this.GetViewIcon(nextView, IIE.I(Color.Black, 0.8f));
				if (!AndroidExtensions.Q(icon))
					this.imageButton.SetImageDrawable(icon);
				this.imageButton.Visibility = ViewStates.Visible;
				return;
			}
			this.imageButton.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// JavaScript, Pager and any other value fall to the default case and get null.
		/// </summary>
		private Drawable GetViewIcon(OM.DataListView view, Color color)
		{
			switch (view)
			{
				case OM.DataListView.List:
					return CIE.V(ApplicationItem.OP, 2130837638, color, IIE.I(color, 0.45f));
				case OM.DataListView.Map:
					return CIE.V(ApplicationItem.OP, 2130837639, color, IIE.I(color, 0.45f));
				case OM.DataListView.Graph:
					return CIE.V(ApplicationItem.OP, 2130837634, color, IIE.I(color, 0.45f));
				case OM.DataListView.CoverFlow:
					return CIE.V(ApplicationItem.OP, 2130837633, color, IIE.I(color, 0.45f));
				default:
					return null;
			}
		}

		protected void InitializeEvents()
		{
			if (this.isEventsInitialized)
				return;
			this.isEventsInitialized = true;

			MQ += OnLoadingStopped;
			IQ += OnLoadingCompleted;

			if (DataSource != null)
			{
				DataSource.HJE += OnRowsReturned;
				DataSource.EJE += OnLoadError;
			}
		}

		protected void UninitializeEvents()
		{
			if (!this.isEventsInitialized)
				return;
			this.isEventsInitialized = false;

			MQ -= OnLoadingStopped;
			IQ -= OnLoadingCompleted;

			if (DataSource != null)
			{
				DataSource.HJE -= OnRowsReturned;
				DataSource.EJE -= OnLoadError;
			}
		}

		/// <summary>
		/// Each of the four handlers below only hides the indicator, whichever signal ends the
		/// load.
		/// </summary>
		void OnLoadingCompleted(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		void OnLoadingStopped(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		void OnLoadError(object error)
		{
			HideActivityIndicator();
		}

		void OnRowsReturned()
		{
			HideActivityIndicator();
		}

		internal bool SkipListWithOneItem
		{
			get
			{
				// When the setting is unset, the fallback string from GPO.O(82877) is parsed
				// instead.
				return A.GOL.U(RCL.H(this[GPO.O(156532)], GPO.O(82877)));
			}
			set
			{
				this[GPO.O(156532)] = value.ToString();
			}
		}

		internal bool IsSearchEnabled
		{
			get
			{
				// True when the flag is set or either field list is non-blank. The setter writes
				// only the flag, so setting false does not turn search off while fields are
				// configured.
				if (!A.GOL.U(this[GPO.O(156571)]) && string.IsNullOrWhiteSpace(this.SearchFields))
					return !string.IsNullOrWhiteSpace(this.SearchLookupFields);
				return true;
			}
			set
			{
				this[GPO.O(156571)] = value.ToString();
			}
		}

		internal bool InheritParentTemplate
		{
			get
			{
				return A.GOL.U(this[GPO.O(156596)]);
			}
			set
			{
				this[GPO.O(156596)] = value.ToString();
			}
		}

		/// <summary>
		/// The setter also updates any existing list and cover flow fragments, so a change applies
		/// without rebuilding them.
		/// </summary>
		internal string HeaderField
		{
			get { return RCL.H(this[GPO.O(156641)], DCL.D[GPO.O(156660)]); }
			set
			{
				this[GPO.O(156641)] = value;

				var listFragment = this.GetFragment(OM.DataListView.List) as BKE;
				if (listFragment != null)
					listFragment.WSL = value;

				var coverFlowFragment = this.GetFragment(OM.DataListView.CoverFlow) as JNE;
				if (coverFlowFragment != null)
					coverFlowFragment.bn_ = value;
			}
		}

		internal string EmptyText
		{
			get { return RCL.H(this[GPO.O(115481)], DCL.D[GPO.O(114785)]); }
		}

		internal string SearchFields
		{
			get { return this[GPO.O(156711)]; }
		}

		internal string SearchLookupFields
		{
			get { return this[GPO.O(156736)]; }
		}

		internal string SearchColumns
		{
			get { return this[GPO.O(156773)]; }
		}

		internal bool IsMailEnabled
		{
			get { return A.GOL.U(this[GPO.O(156794)]); }
		}

		/// <summary>
		/// The id is read from the ApplicationItem setting; returns null when it does not parse to
		/// a Guid.
		/// </summary>
		internal LHL Webservice
		{
			get
			{
				Guid? webserviceId = A.GOL.amt(ApplicationItem[GPO.O(156817)]);
				if (webserviceId.HasValue)
					return TFL.MitaDex.OL.akh(webserviceId.Value);
				return null;
			}
		}

		/// <summary>
		/// Resolved once through AOL&lt;JFL&gt; and cached in kf. A result that is not an OQL is
		/// replaced by a new OQL for this ApplicationItem and logged, so this getter never returns
		/// null.
		/// </summary>
		internal virtual OQL DataSource
		{
			get
			{
				if (this.dataSource == null)
				{
					if (kf == null)
						kf = this.AOL<JFL>();

					this.dataSource = kf as OQL;
					if (this.dataSource == null)
					{
						this.dataSource = new OQL() { ApplicationItem = ApplicationItem };
						QXL.Z(GPO.O(156846), new object[] { ApplicationItem.Widget });
					}
				}
				return this.dataSource;
			}
		}

		internal OM.DataListView DefaultView
		{
			// The setting is parsed to an integer and converted to the enum; values with no named
			// member still convert.
			get { return (OM.DataListView)Enum.ToObject(typeof(OM.DataListView), A.GOL.amu(this[GPO.O(156945)])); }
		}

		/// <summary>
		/// Five per-view flags are combined through ACL.H, and if that yields any views they are
		/// cached. Otherwise a delimited name list is split and each name is parsed with
		/// Enum.Parse, which throws on unknown names; duplicates are dropped. Pager has no flag
		/// here, so it can only come from the name list. An empty result is cached as well, and
		/// CreateFragments then falls back to a single list fragment.
		/// </summary>
		internal List<OM.DataListView> AvailableViews
		{
			get
			{
				if (this.availableViews == null)
				{
					var views = new List<OM.DataListView>();
					views = ACL.H(views, A.GOL.U(this[GPO.O(156968)]), OM.DataListView.List);
					views = ACL.H(views, A.GOL.U(this[GPO.O(157003)]), OM.DataListView.Map);
					views = ACL.H(views, A.GOL.U(this[GPO.O(157036)]), OM.DataListView.Graph);
					views = ACL.H(views, A.GOL.U(this[GPO.O(157073)]), OM.DataListView.CoverFlow);
					views = ACL.H(views, A.GOL.U(this[GPO.O(157118)]), OM.DataListView.JavaScript);

					if (views.Count > 0)
					{
						this.availableViews = views;
						return this.availableViews;
					}

					var viewNames = RCL.H(this[GPO.O(157159)], GPO.O(331)).Split(new string[] { GPO.O(157170) }, StringSplitOptions.RemoveEmptyEntries);
					this.availableViews = viewNames.Select(v => (OM.DataListView)Enum.Parse(typeof(OM.DataListView), v)).Distinct().ToList();
				}

				return this.availableViews;
			}
		}

		protected virtual void OnItemSelected(CMSListContent model)
		{
			this.OnItemSelected(model, null, true);
		}

		/// <summary>
		/// SelectedItem is set before the script event runs, so the script can read the chosen row;
		/// the child item is then prepared and opened through OOE.H and HIL.
		/// </summary>
		protected virtual void OnItemSelected(CMSListContent model, ZFL arguments, bool checkCreate)
		{
			if (Script != null)
			{
				if (Script.HasEvent(GPO.O(103245), GPO.O(104006)))
				{
					SelectedItem = model;
					Script.ExecuteEvent(GPO.O(103245), GPO.O(104006), null, 0);
				}
			}

			var item = this.PrepareChildItem(model, arguments);
			if (item != null)
			{
				OOE.H(item, false);
				this.HIL(item, checkCreate);
			}
		}

		/// <summary>
		/// Side effects on ApplicationItem: KeyValue becomes the row's Name, and client-only
		/// children are removed for good. The child count picks the controller: 0 gives null, 1
		/// gives that child's controller type, and 2 or more give VR. Arguments overwrite
		/// same-named entries, and two settings are copied from this item to the child through
		/// QCL.H.
		/// </summary>
		protected virtual BHL PrepareChildItem(CMSListContent model, ZFL arguments)
		{
			if (model == null)
			{
				QXL.LE(GPO.O(157175), new object[0]);
				return null;
			}

			ApplicationItem.KeyValue = model.Name;
			ApplicationItem.Children.RemoveAll(child => child.IsClientOnly);

			Type controllerType = null;
			switch (ApplicationItem.Children.Count)
			{
				case 0:
					return null;
				case 1:
					controllerType = ApplicationItem.Children.First().ControllerType;
					break;
				default:
					controllerType = typeof(VR);
					break;
			}

			if (this.DataSource.WSL == null)
				return null;

			var item = OUL.U(ApplicationItem, this.DataSource.WSL, model, controllerType);
			if (item == null)
				return null;

			if (arguments != null)
			{
				foreach (KeyValuePair<string, object> argument in arguments)
					item.Arguments[argument.Key] = argument.Value;
			}

			if (item.ControllerType == typeof(BFE))
			{
				if (string.IsNullOrWhiteSpace(item[GPO.O(105412)]))
					item[GPO.O(105412)] = BHL.OP(GPO.O(157206), new BHL[] { ApplicationItem });
			}

			QCL.H(item, GPO.O(157235), (object)ApplicationItem[GPO.O(157235)], true);
			QCL.H(item, GPO.O(157262), (object)ApplicationItem[GPO.O(157262)], true);

			return item;
		}

		/// <summary>
		/// Fragments are built before the templates are loaded, so a list fragment may start
		/// without templates; SetTemplates later pushes them into the current fragment.
		/// LoadLinkedResultAsync is not awaited. Each fragment gets the one-argument OnItemSelected
		/// and a refresh delegate that calls DataSource.RN(true).
		/// </summary>
		protected virtual void InitializeWidget()
		{
			UCL.H(this[GPO.O(157291)], value => this[GPO.O(85249)] = value);
			this.CreateFragments();
			this.CreateFilter();
			this.InitializeTemplates();
			this.LoadLinkedResultAsync();
			this.PQ += (sender, e) => this.wasRestarted = true;

			Action refresh = () => this.DataSource.RN(true);
			foreach (var fragment in this.fragments)
			{
				fragment.ItemSelected = this.OnItemSelected;
				fragment.PullToRefreshHandler = refresh;
			}
		}

		/// <summary>
		/// ReloadAndWait blocks for up to 30 seconds, so it runs on the thread pool here.
		/// </summary>
		protected virtual Task ReloadAndWaitAsync()
		{
			return Task.Run(new Action(this.ReloadAndWait));
		}

		protected virtual Task LoadLinkedResultAsync()
		{
			return Task.Run(new Action(this.LoadLinkedResult));
		}

		protected virtual void OnLinkedResultReturned(object sender, QZE e)
		{
			var webservice = sender as LHL;
			if (webservice != null)
			{
				// The handler detaches itself, so each subscription applies at most one result.
				webservice.WL -= this.OnLinkedResultReturned;
				this.ApplyLinkedResult(webservice);
			}
		}

		protected virtual void ApplyLinkedResult(LHL webservice)
		{
			if (webservice == null)
				return;

			YEL result = webservice.Result;
			if (result == null)
				return;

			// The setting holds a Guid whose string form names the result property; its first
			// value is passed to the item template through AV.GE.
			Guid? key = A.GOL.amt(this[GPO.O(157320)]);
			if (key.HasValue && this.itemTemplate != null)
			{
				var value = result.GetProperty(key.Value.ToString()) as ZHL;
				if (value != null)
					AV.GE(() => this.itemTemplate.VE(value.First, false));
			}
		}

		internal SNE GetFragment(OM.DataListView view)
		{
			return this.fragments.FirstOrDefault(f => f.CCL == view);
		}

		/// <summary>
		/// Expired only when a webservice exists, PQ has fired, the cached source exists and its
		/// UWL is set and more than 5 minutes old. Example: UWL 10:00, now 10:06; 10:05 is earlier
		/// than 10:06, so the answer comes from TFL.XFL.G.QE. The field is read rather than the
		/// property, so the data source is not created here.
		/// </summary>
		protected bool IsDataExpired
		{
			get
			{
				var webservice = this.Webservice;
				if (webservice != null && this.wasRestarted && this.dataSource != null)
				{
					if (this.dataSource.UWL != DateTime.MinValue && this.dataSource.UWL.AddMinutes(5) < DateTime.Now)
						return !TFL.XFL.G.QE(webservice);
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true as soon as either template exists. An empty item template with inheritance
		/// on is built by formatting a setting of the nearest parent DataListView. The return value
		/// tells XOL whether a template scope is available.
		/// </summary>
		protected virtual bool InitializeTemplates()
		{
			if (this.itemTemplate != null || this.headerTemplate != null)
				return true;

			string template = this[GPO.O(157373)];
			if (string.IsNullOrEmpty(template) && this.InheritParentTemplate)
			{
				var parent = OUL.U(ApplicationItem, typeof(DataListView), false);
				if (parent != null)
					template = string.Format(GPO.O(157402), parent[GPO.O(85249)]);
			}
			MIL itemData = string.IsNullOrEmpty(template) ? null : XIL.CE(template);

			template = this[GPO.O(157580)];
			MIL headerData = string.IsNullOrEmpty(template) ? null : XIL.CE(template);

			if (itemData != null || headerData != null)
			{
				this.SetTemplates(itemData, headerData);

				object context = ((PW)this).WSL;
				if (this.itemTemplate != null)
					this.itemTemplate.VE(context, false);
				if (this.headerTemplate != null)
					this.headerTemplate.VE(context, false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no configured views a single list fragment is made. Otherwise List and any
		/// unmatched view get a list fragment. Example: views [Map, List] with default List make
		/// the list current, and the button shows the Map icon because the next index wraps to 0.
		/// </summary>
		private void CreateFragments()
		{
			if (this.AvailableViews.Count == 0)
			{
				this.AddListFragment();
				this.currentView = this.fragments.FirstOrDefault(f => f.CCL == OM.DataListView.List);
				this.UpdatePowerButton();
				return;
			}

			foreach (var view in this.AvailableViews)
			{
				switch (view)
				{
					case OM.DataListView.Map:
						this.AddMapFragment();
						break;
					case OM.DataListView.Graph:
						this.AddGraphFragment();
						break;
					case OM.DataListView.CoverFlow:
						this.AddCoverFlowFragment();
						break;
					case OM.DataListView.JavaScript:
						this.AddJavaScriptFragment();
						break;
					case OM.DataListView.Pager:
						this.AddPagerFragment();
						break;
					default:
						this.AddListFragment();
						break;
				}
			}

			this.currentView = this.fragments.FirstOrDefault(f => f.CCL == this.DefaultView) ?? this.fragments.FirstOrDefault();
			this.UpdatePowerButton();
		}

		/// <summary>
		/// Returns null for Guid.Empty, when no ApplicationInfo is resolved (logged), or when no
		/// webservice has that id.
		/// </summary>
		private LHL FindWebservice(Guid webserviceId)
		{
			if (Guid.Empty.Equals(webserviceId))
				return null;

			ApplicationInfo applicationInfo = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>().JE;
			if (applicationInfo != null)
				return applicationInfo.Webservices.FirstOrDefault(w => w.OP == webserviceId);

			QXL.LE(GPO.O(157609), new object[] { webserviceId });
			return null;
		}

		/// <summary>
		/// Priority: searchable webservice parameters first, then search fields carrying the prefix
		/// that match parameter names, then a plain search filter. LoadData schedules this again
		/// after every load, and HasFilterView makes those calls return at once once a filter is
		/// shown.
		/// </summary>
		protected virtual void CreateFilter()
		{
			if (this.HasFilterView)
				return;

			var webservice = this.FindWebservice(A.GOL.ams(this[GPO.O(156817)]));
			if (webservice != null)
			{
				var searchableParameters = webservice.OP.Where(p => p.IsSearchable).ToList();
				if (searchableParameters.Count > 0)
				{
					this.CreateParameterFilter(webservice, searchableParameters);
					return;
				}
			}

			// && binds tighter than ||: stop when search is off, or when both field lists are
			// empty.
			if (!this.IsSearchEnabled || string.IsNullOrEmpty(this.SearchFields) && string.IsNullOrEmpty(this.SearchLookupFields))
				return;

			string prefix = GPO.O(158169);
			string[] fields = (this.SearchFields ?? string.Empty).Split(new string[] { GPO.O(157170) }, StringSplitOptions.RemoveEmptyEntries);
			if (fields.Any(f => f.Trim().StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) && webservice != null)
			{
				var parameterNames = fields
					.Select(f => f.Trim())
					.Select(f => f.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0 ? f.Substring(prefix.Length) : f)
					.ToList();
				var parameters = webservice.OP.Where(p => parameterNames.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToList();
				if (parameters.Count > 0)
				{
					this.CreateParameterFilter(webservice, parameters);
					return;
				}
			}

			this.CreateSearchFilter();
		}

		/// <summary>
		/// Flips ShowOnlyFavorites, calls IIL and queues a new load.
		/// </summary>
		protected override void OIL()
		{
			if (DataSource != null)
			{
				DataSource.ShowOnlyFavorites = !DataSource.ShowOnlyFavorites;
				this.IIL();
			}
			this.StartBackgroundDataLoading();
		}

		/// <summary>
		/// SetDistinctExpression runs after SetGroupByExpression, so when an index field is
		/// configured its grouping replaces the one set before.
		/// </summary>
		protected override T AOL<T>()
		{
			var obj = base.AOL<T>();
			var ds = (object)obj as OQL;
			if (ds != null)
			{
				ds.ApplicationItem = ApplicationItem;
				SetSearchColumns(ds, ApplicationItem);
				SetGroupByExpression(ds, ApplicationItem);
				SetDistinctExpression(ds, ApplicationItem);
				this.dataSource = ds;
			}
			return obj;
		}

		/// <summary>
		/// Cycles through the fragments with wraparound. Example: 3 fragments with the current one
		/// at index 2 gives index 0; a single fragment gives itself.
		/// </summary>
		private SNE GetNextFragment()
		{
			if (this.currentView == null || this.fragments.Count < 1)
			{
				QXL.EE(GPO.O(157692), new object[0]);
				return null;
			}

			if (this.fragments.Count == 1)
				return this.currentView;

			int index = this.fragments.IndexOf(this.currentView);
			if (index < this.fragments.Count - 1)
				return this.fragments[index + 1];
			return this.fragments[0];
		}

		private void LoadBackgroundData()
		{
			this.StartBackgroundDataLoading();
		}

		/// <summary>
		/// Returns null instead of a task when a load is already pending.
		/// </summary>
		protected Task StartBackgroundDataLoading()
		{
			if (this.backgroundDataLoadingStarted)
				return null;

			this.backgroundDataLoadingStarted = true;
			var load = Task.Run(new Action(this.LoadData));
			load.ConfigureAwait(false);
			return load;
		}

		/// <summary>
		/// Reloads when the webservice's boolean OP is set, or when the TimeSpan in cacheDuration
		/// exceeds 5 seconds and more time than it has passed since TFL.XFL.G.KE. Example: 60
		/// seconds with KE 90 seconds ago returns true. Reloads too when the QCL.H check, which
		/// compares this widget's webservice setting with a child's ignoring case, returns false
		/// and a parameter is bound, unless a live-view session is active.
		/// </summary>
		protected virtual bool ShouldReloadData()
		{
			var webservice = this.Webservice;
			if (webservice != null && webservice.OP)
				return true;

			if (webservice != null)
			{
				TimeSpan? cacheDuration = webservice.OP;
				if (cacheDuration.HasValue && cacheDuration.Value.TotalSeconds > 5)
				{
					var age = DateTime.Now - TFL.XFL.G.KE(webservice);
					if (age.TotalSeconds > webservice.OP.Value.TotalSeconds)
						return true;
				}
			}

			bool usesSameWebservice = QCL.H(ApplicationItem, child => string.Equals(this[GPO.O(156817)], child[GPO.O(156817)], StringComparison.OrdinalIgnoreCase));
			if (!usesSameWebservice && webservice != null)
			{
				if (webservice.OP.Any(p => p.IsParameterBound))
					return !TFL.InLiveviewSession;
			}

			return false;
		}

		internal override void BML()
		{
			base.BML();
		}

		private void OnDataError(object error)
		{
			var exception = error as Exception;
			if (exception != null)
				QXL.HE(exception);
			this.StartBackgroundDataLoading();
		}

		private void OnSearchChanged(string searchText)
		{
			this.StartBackgroundDataLoading();
		}

		private void RefreshData()
		{
			this.StartBackgroundDataLoading();
		}

		protected override void VML(ICollection<CMSListContent> items)
		{
			base.VML(items);
			this.StartBackgroundDataLoading();
		}

		/// <summary>
		/// After switching, the button icon shows the fragment after the new one. Example: [List,
		/// Map, Graph] with List current shows Map and a Graph icon.
		/// </summary>
		protected void ShowNextView()
		{
			var next = this.GetNextFragment();
			if (next != null)
			{
				var previous = this.currentView;
				this.currentView = next;
				this.ShowFragment(previous);

				var following = this.GetNextFragment();
				if (following != null)
					this.ShowPowerButton(true, following.CCL);
			}
		}

		private void UpdatePowerButton()
		{
			if (this.fragments.Count > 1)
			{
				var next = this.GetNextFragment();
				if (!AndroidExtensions.Q(next))
				{
					this.ShowPowerButton(true, next.CCL);
					return;
				}
			}
			this.ShowPowerButton(false, OM.DataListView.List);
		}

		/// <summary>
		/// Each regex match in the template is replaced by the formatted favorites, and then a
		/// fixed string is removed. Regex.Replace throws when the template setting is null.
		/// </summary>
		protected string BuildMailBody()
		{
			string body = Regex.Replace(this[GPO.O(157769)], GPO.O(157786), this.FormatFavorites) ?? string.Empty;
			return body.Replace(GPO.O(96426), "");
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			foreach (var fragment in this.fragments)
				fragment.ApplyTheme();
		}

		/// <summary>
		/// True only when some OCE fragment reports LVL and the item has children.
		/// </summary>
		public bool LVL
		{
			get
			{
				if (this.fragments != null && this.fragments.Any(f => f is OCE && (f as OCE).LVL))
					return ApplicationItem.Children.Count > 0;
				return false;
			}
		}

		public bool OVL
		{
			get
			{
				return this.selectionForwardingEnabled;
			}
			// The value is copied to every fragment that implements OCE; SOL forwards selections
			// only while it is true.
			set
			{
				this.selectionForwardingEnabled = value;
				foreach (var fragment in this.fragments)
				{
					var target = fragment as OCE;
					if (target != null)
						target.OVL = value;
				}
			}
		}

		/// <summary>
		/// Groups rows by the group field. A null or empty value falls back to the DCL.D text
		/// before LBL.Y turns it into the group key.
		/// </summary>
		internal static void SetGroupByExpression(OQL dataSource, BHL item)
		{
			CJL.H(GPO.O(157905), (object)dataSource);
			CJL.H(GPO.O(153088), (object)item);

			string groupField = item[GPO.O(156404)];
			if (string.IsNullOrEmpty(groupField))
				return;

			dataSource.GroupByExpression = row =>
			{
				string value = A.GOL.amv(row.GetValue(groupField)) ?? DCL.D[GPO.O(272685)];
				if (string.IsNullOrEmpty(value))
					value = DCL.D[GPO.O(272685)];
				return LBL.Y(value);
			};
		}

		/// <summary>
		/// DistinctField is assigned even when the setting is empty. Index grouping starts when any
		/// of the three index settings is set; the field is chosen through RCL.H, and a missing
		/// field is logged and skipped. List values group under an empty string, and alphabetical
		/// grouping passes the text through BKE.SSL.
		/// </summary>
		internal static void SetDistinctExpression(OQL dataSource, BHL item)
		{
			CJL.H(GPO.O(157905), (object)dataSource);
			CJL.H(GPO.O(153088), (object)item);

			dataSource.DistinctField = item[GPO.O(157932)];

			bool useIndex = A.GOL.U(item[GPO.O(156360)])
				|| !string.IsNullOrEmpty(item[GPO.O(156404)])
				|| !string.IsNullOrEmpty(item[GPO.O(156383)]);
			if (useIndex)
			{
				string indexField = RCL.H(item[GPO.O(156383)], item[GPO.O(156404)]);
				if (string.IsNullOrEmpty(indexField))
				{
					QXL.HE(GPO.O(157959), new object[0]);
					return;
				}

				bool groupAlphabetically = A.GOL.U(RCL.H(item[GPO.O(158054)], GPO.O(82877)));
				dataSource.GroupByExpression = row =>
				{
					object value = row.GetValue(indexField);
					string text = value is List<object> ? string.Empty : A.GOL.amv(value);
					if (!groupAlphabetically)
						return text;
					return BKE.SSL(text);
				};
			}
		}

		internal static void SetSearchColumns(OQL dataSource, BHL item)
		{
			CJL.H(GPO.O(157905), (object)dataSource);
			CJL.H(GPO.O(153088), (object)item);

			// Split on two separators with empty entries dropped; an unset setting gives an empty
			// array.
			string[] columns = RCL.H(item[GPO.O(156773)], string.Empty).Split(new string[] { GPO.O(157170), GPO.O(133593) }, StringSplitOptions.RemoveEmptyEntries);
			dataSource.AWL(columns);
		}

		private static void SelectFirstItem(DataListView view, ZFL arguments, bool checkCreate)
		{
			// Rows are flattened in group order and the first one is selected; nothing happens
			// when there are no rows.
			var first = view.DataSource.RWL().SelectMany(g => g.ToList()).FirstOrDefault();
			if (first != null)
				view.OnItemSelected(first, arguments, checkCreate);
		}

		/// <summary>
		/// When templates exist, the script scope is wrapped so the header template is reachable
		/// from scripts.
		/// </summary>
		internal override Pelvedor.Scripting.Scope XOL()
		{
			if (this.InitializeTemplates())
				return new YIL(base.XOL(), this.headerTemplate);
			return base.XOL();
		}

		[UGE("Filter", false)]
		internal static string GetScriptFilter(BHL item)
		{
			CJL.H(GPO.O(134135), (object)item);
			return item[GPO.O(158093)];
		}

		[UGE("Filter", true)]
		internal static void SetScriptFilter(BHL item, string value)
		{
			CJL.H(GPO.O(134135), (object)item);
			item[GPO.O(158093)] = value;
		}

		/// <summary>
		/// Returns null when the item has no data source, groups or table; otherwise all grouped
		/// rows, flattened in order, are passed to OUL.U with the table.
		/// </summary>
		[UGE("DataList", false)]
		[XGE("DataList")]
		internal static ZHL GetScriptDataList(BHL item)
		{
			CJL.H(GPO.O(134135), (object)item);

			OQL dataSource = DLExtensions.C(item);
			if (dataSource != null)
			{
				var groups = dataSource.RWL();
				if (groups != null)
				{
					ZHL table = dataSource.WSL;
					if (table != null)
					{
						List<CMSListContent> rows = groups.SelectMany(g => g.ToList()).ToList();
						return OUL.U(table, (IEnumerable<CMSListContent>)rows);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Forwarded only while OVL is on and the selection is a row, to each fragment that
		/// implements SLO.
		/// </summary>
		internal override void SOL(object selection)
		{
			if (OVL && selection is CMSListContent)
			{
				foreach (var fragment in this.fragments)
				{
					var target = fragment as SLO;
					if (target != null)
						target.H(selection as CMSListContent);
				}
			}
		}

		private void DetachPowerButton(ImageButton button)
		{
			button.Click -= OnPowerButtonClick;
		}

		/// <summary>
		/// Uses the dataSource field directly, since CreateSearchFilter already read DataSource and
		/// checked its table. Exceptions go to AndroidExtensions.Debug instead of propagating.
		/// </summary>
		private void InitializeSearchFilter()
		{
			try
			{
				if (AndroidExtensions.Q(this))
					return;

				this.UpdatePowerButton();

				var searchFilter = new GA(((PW)this).WSL, ApplicationItem.OP);
				searchFilter.PF += this.ConnectItemView;
				searchFilter.RN += this.OnSearchChanged;

				string[] searchFields = (this.SearchFields ?? string.Empty).Split(new string[] { GPO.O(157170) }, StringSplitOptions.RemoveEmptyEntries);
				string[] lookupFields = (this.SearchLookupFields ?? string.Empty).Split(new string[] { GPO.O(157170) }, StringSplitOptions.RemoveEmptyEntries);
				this.dataSource.SearchFilter = searchFilter.WSL(this.dataSource.WSL, searchFields, lookupFields);

				this.ShowFilterView(searchFilter);
			}
			catch (Exception ex)
			{
				AndroidExtensions.Debug(ex, null, true, false);
			}
		}

		private void ConnectItemView(BHL item)
		{
			AV.JE(item, new Action<PW>(this.AttachItemView));
		}

		private void AttachItemView(CR view)
		{
			view.PO += SSL;
		}

		private void DetachItemView(CR view)
		{
			view.PO -= SSL;
		}

		/// <summary>
		/// Each handler detaches itself and releases the wait. The call returns at the first rows
		/// or error event, or after 30 seconds when neither arrives.
		/// </summary>
		private void ReloadAndWait()
		{
			var waitHandle = new ManualResetEvent(false);
			MQL onRowsReturned = null;
			MUL onError = null;
			onRowsReturned = () =>
			{
				this.DataSource.HJE -= onRowsReturned;
				waitHandle.Set();
			};
			onError = error =>
			{
				this.DataSource.EJE -= onError;
				waitHandle.Set();
			};

			this.DataSource.HJE += onRowsReturned;
			this.DataSource.EJE += onError;
			this.DataSource.RN(true);
			waitHandle.WaitOne(TimeSpan.FromSeconds(30));
		}

		/// <summary>
		/// The handler is attached before webservice.OP(true), so a result raised during that call
		/// is not missed. ApplyLinkedResult then runs at once for a result already present.
		/// </summary>
		private void LoadLinkedResult()
		{
			try
			{
				Guid? webserviceId = A.GOL.amt(this[GPO.O(158126)]);
				if (webserviceId.HasValue)
				{
					LHL webservice = TFL.XFL.G.JE.akh(webserviceId.Value);
					if (webservice != null)
					{
						webservice.WL += this.OnLinkedResultReturned;
						webservice.OP(true);
						this.ApplyLinkedResult(webservice);
					}
				}
			}
			catch (Exception ex)
			{
				QXL.HE(ex);
			}
		}

		/// <summary>
		/// The pending flag is cleared first, so a request made during this run queues another. On
		/// the first load, when favorites are off, the skip setting is on and non-client-only
		/// children exist, a single row is opened directly. Null groups reset the check so the next
		/// load tries again.
		/// </summary>
		private void LoadData()
		{
			try
			{
				this.backgroundDataLoadingStarted = false;

				bool firstLoad = false;
				if (!this.singleItemChecked)
				{
					this.singleItemChecked = true;
					firstLoad = true;
				}

				var groups = DataSource.RWL();
				if (firstLoad && !DataSource.ShowOnlyFavorites && this.SkipListWithOneItem
					&& ApplicationItem.Children.Where(c => !c.IsClientOnly).Count() > 0)
				{
					if (groups != null)
					{
						List<CMSListContent> rows = groups.SelectMany(g => g.ToList()).ToList();
						if (rows.Count == 1)
						{
							this.OpenItem(rows.First());
							return;
						}
					}
					else
						this.singleItemChecked = false;
				}

				//the visible fragment gets its data first
				var current = this.currentView;
				if (current != null)
					this.currentView.WSL(groups);

				foreach (var fragment in this.fragments)
				{
					if (fragment != current)
						fragment.WSL(groups);
				}

				// Runs again after each load; once a filter is shown it returns immediately.
				AV.GE(new Action(this.CreateFilter), this);
			}
			catch (Exception ex)
			{
				QXL.Z(ex);
			}
		}

		/// <summary>
		/// The named group of the match is the per-row format, and one formatted entry is appended
		/// for each favorite row; there is no output without a data source or table.
		/// </summary>
		private string FormatFavorites(Match match)
		{
			if (DataSource == null || DataSource.WSL == null)
				return string.Empty;

			var format = new MVL(match.Groups[GPO.O(86352)].Value);
			var builder = new StringBuilder();
			foreach (var row in DataSource.WSL.Where(r => r.IsFavorite))
				builder.Append(format.CE(row));
			return builder.ToString();
		}

		#endregion
	}
}
