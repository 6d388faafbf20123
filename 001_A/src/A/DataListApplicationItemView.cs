/*
 * A list screen that loads items through a list controller and shows them in one of several view
 * controllers (list, map, graph, cover flow, script, pager), with a button that cycles between
 * them. On the first JRR call, Setup reads the settings and creates the controllers, the search
 * UI, the template views and the header data, then shows the active controller and starts a load.
 * Later calls either reload stale data or redisplay what is cached. Results go through
 * RefreshDisplay to DisplayResults on a background task, which feeds the grouped items to every
 * controller, active one first. Favorite and mail bar buttons are added when the screen is shown
 * and removed when it is hidden, and their positions are kept between the two.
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
using Android.Text;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	[XPE("cd373d3b-48ed-43aa-b8da-4fd97531e8e1"), LPE("DataList"), LPE("Lijst"), LPE("Lijst", 1)]
	internal partial class DataListApplicationItemView : LV<CMSListContent>, IME, CV, ZO, EGE
	{
		internal const string Columns = "Columns";
		internal const string ShowParentItemInHeader = "ShowParentItemInHeader";
		internal const string HeaderTemplate = "HeaderTemplate";
		internal const string HeaderDataProviderId = "Header_DataProviderId";
		internal const string HeaderDataProviderTableId = "Header_DataProviderTableId";
		internal const string ItemTemplate = "ItemTemplate";
		internal const string SortFields = "SortFields";
		internal const string DistinctField = "DistinctField";
		internal const string GroupAlphabetically = "GroupAlphabetically";
		internal const string IndexField = "IndexField";
		internal const string HeaderField = "HeaderField";
		internal const string EmptyText = "EmptyText";
		internal const string DataTableId = "DataTableId";
		internal const string FilterExpression = "FilterExpression";
		internal const string SearchFields = "SearchFields";
		internal const string SearchLookupFields = "SearchLookupFields";
		internal const string IsListViewEnabled = "IsListViewEnabled";
		internal const string IsMapViewEnabled = "IsMapViewEnabled";
		internal const string PinField = "PinField";
		internal const string IsCoverFlowViewEnabled = "IsCoverFlowViewEnabled";
		internal const string Coverflow_TitleField = "Coverflow_TitleField";
		internal const string Coverflow_ImageField = "Coverflow_ImageField";
		internal const string DefaultView = "DefaultView";
		internal const string EnableFeaturedItems = "EnableFeaturedItems";
		internal const string FeaturedItemsTemplate = "FeaturedItemsTemplate";
		internal const string FeaturedItemsFilter = "FeaturedItemsFilter";
		internal const string SkipListWithOneItem = "SkipListWithOneItem";
		internal const string TemplateLayout = "TemplateLayout";
		internal const string DetailTemplate = "DetailTemplate";

		#region variables
		private UX searchView;
		private ImageButton switchViewButton;
		private View mailButton;
		/// <summary>
		/// Makes Setup run only on the first JRR call; later calls take the refresh branches
		/// instead.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Keeps AttachEvents and DetachEvents idempotent, so handlers are never subscribed twice
		/// when JRR runs again.
		/// </summary>
		private bool eventsAttached;
		/// <summary>
		/// The controller most recently passed to DisplayAt. Comparing it with ActiveController
		/// avoids showing the same controller twice. It starts null, so the first active controller
		/// always gets displayed.
		/// </summary>
		private OLE displayedController;
		private bool showFavoriteActive;
		private bool showMailButton;
		private bool showFavoriteInactive;
		protected OLE ActiveController;
		/// <summary>
		/// Backing field for ListController. The XQR override also sets it when it builds a QAR.
		/// </summary>
		private QAR listController;
		/// <summary>
		/// Cached on first read of EnabledViews and never recomputed, so later setting changes do
		/// not add or remove controllers.
		/// </summary>
		private List<Pelvedor.Environment.DataListView> enabledViews;
		/// <summary>
		/// Makes the skip-single-item check in DisplayResults run once. It is cleared again if that
		/// pass had no groups, so the check is retried.
		/// </summary>
		private bool singleItemCheckDone;
		/// <summary>
		/// Stays false until MarkRefreshable handles MA. Until then NeedsRefresh always returns
		/// false.
		/// </summary>
		private bool refreshAllowed;
		/// <summary>
		/// Merges bursts of RefreshDisplay calls into one DisplayResults pass. It is cleared at the
		/// start of that pass, so a call made during the pass schedules another one.
		/// </summary>
		private bool displayPending;
		protected FSR HeaderTemplateView;
		protected FSR BodyTemplateView;
		protected Action<CMSListContent> ItemAction;
		protected Func<CMSListContent, bool> ItemFilter;
		private bool favoritesSelectable;
		/// <summary>
		/// Starts at -1. RemoveBarButtons updates it from what RemoveButtonOfType returns, and
		/// AddBarButtons passes it back so the button returns to its slot.
		/// </summary>
		private int favoriteButtonIndex = -1;
		private int mailButtonIndex = -1;
		/// <summary>
		/// Holds one controller per enabled view, in EnabledViews order. This order sets the cycle
		/// used by the switch button and the order in which DisplayResults feeds the inactive
		/// controllers.
		/// </summary>
		private readonly List<OLE> controllers = new List<OLE>();
		#endregion

		#region Constructors
		public DataListApplicationItemView() : base(2130903089, 2131427447)
		{
		}

		/// <summary>
		/// Constructor for the Android runtime, which calls it when it wraps an existing Java
		/// instance.
		/// </summary>
		protected DataListApplicationItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
		#endregion

		#region Events
		public event EventHandler<QYR> RKE;
		#endregion

		#region Properties
		protected bool HasSearchView
		{
			get { return searchView != null; }
		}
		#endregion

		internal override bool LQR
		{
			get { return false; }
		}

		#region Activity Methods
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// When abd reports true for the view, nothing is wired up and base.OnViewCreated is
			// skipped as well.
			if (view.abd())
				return;

			// Button that switches to the next available view
			switchViewButton = ((YO)this).OBR<ImageButton>(2131427509);
			// Starts hidden. UpdateSwitchButton shows it only when there is more than one
			// controller to switch between.
			if (!switchViewButton.abd())
			{
				switchViewButton.Click += SwitchButton_Click;
				switchViewButton.SetBackgroundDrawable(ZSE.Z(2130837631));
				switchViewButton.SetPadding(2, 2, 2, 2);
				switchViewButton.SetScaleType(ImageView.ScaleType.CenterInside);
				switchViewButton.Visibility = ViewStates.Gone;
			}

			base.OnViewCreated(view, savedInstanceState);
		}
		#endregion

		#region Fragment Methods
		public override void JRR()
		{
			// Events are attached on every show and detached in WRR. Only the first call runs
			// Setup. After that, data older than the NeedsRefresh limit is reloaded, and otherwise
			// the cached groups are pushed again.
			base.JRR();

			AttachEvents();
			if (!initialized)
			{
				initialized = true;
				Setup();
				// Applies X(10) to the switch button when no controller is a PCE, the type
				// AddMapController creates.
				if (!controllers.Any(c => c.GetType() == typeof(PCE)))
				{
					switchViewButton.X(10);
				}
				if (displayedController != ActiveController)
				{
					displayedController = ActiveController;
					ActiveController.DisplayAt(this, 2131427508, -1, -1, false, null);
				}

				ShowActivityIndicator(null);
				// Not awaited. The activity indicator shown just above is hidden by the loaded,
				// failed, shown or hidden handlers attached in AttachEvents.
				RTR<object>(null, ShouldReloadOnDisplay()).ConfigureAwait(false);
			}
			else if (NeedsRefresh)
			{
				// Reloads the list controller; the loaded and failed events then hide the
				// indicator.
				ListController.VL(true);
			}
			else
			{
				RefreshDisplay();
			}
			// Update buttons
			AddBarButtons();
		}

		/// <summary>
		/// Undoes JRR: bar buttons are removed while the screen still counts as shown, then events
		/// are detached, so no late load callback touches this screen.
		/// </summary>
		public override void WRR()
		{
			RemoveBarButtons();
			DetachEvents();
			HideActivityIndicator();
			base.WRR();
		}

		internal override void ZTR()
		{
			base.ZTR();
			HideActivityIndicator();
		}
		#endregion

		#region Private Methods
		private void AddBarButtons()
		{
			// Does nothing when the screen is hidden or the bar is gone, and in that case it does
			// not remove old buttons either.
			if (!IsShown || AMActionBar.IsDestroyed())
				return;

			// Removing first means repeated calls from JRR and TQR leave at most one favorite
			// button and one mail button.
			RemoveBarButtons();

			// TQR sets exactly one of the two favorite flags. Both buttons call RSR, which toggles
			// the favorites-only filter.
			if (showFavoriteActive)
			{
				ES = AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, RSR, 34, favoriteButtonIndex).N(AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}
			else if (showFavoriteInactive)
			{
				ES = AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, RSR, 34, favoriteButtonIndex).N(AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}

			if (showMailButton)
			{
				mailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, SendMail, 34, mailButtonIndex);
			}
		}

		private void RemoveBarButtons()
		{
			if (!IsShown || AMActionBar.IsDestroyed())
				return;

			// FBR runs on the current master before any buttons are removed.
			MKE master = LY.NQ.D as MKE;
			if (master != null)
				master.FBR();

			// Both favorite types are removed because either one may be on the bar. The larger of
			// the two results goes to VQE.Q together with the old index.
			if (ES != null)
				favoriteButtonIndex = VQE.Q(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), favoriteButtonIndex);

			if (mailButton != null)
				mailButtonIndex = VQE.Q(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), mailButtonIndex);
		}

		/// <summary>
		/// Gives both template views the current Script after the base class has updated its own
		/// state.
		/// </summary>
		protected override void JQR()
		{
			base.JQR();
			if (BodyTemplateView != null)
				BodyTemplateView.ZE = Script;
			if (HeaderTemplateView != null)
				HeaderTemplateView.ZE = Script;
		}

		/// <summary>
		/// Builds each template view with UM.RE. If the active controller is a GCE, the view is
		/// also handed to it. During Setup the controllers are created before LoadTemplateViews, so
		/// the GCE was built with null templates and gets them only here. Only the active
		/// controller is updated this way.
		/// </summary>
		private void CreateTemplateViews(SSR header, SSR body)
		{
			if (header != null)
			{
				HeaderTemplateView = UM.RE(header, ((YO)this).OBR, null, ((YO)this).OBR, this);
				if (ActiveController is GCE)
					(ActiveController as GCE).OBR = HeaderTemplateView;
			}
			if (body != null)
			{
				BodyTemplateView = UM.RE(body, ((YO)this).OBR, null, ((YO)this).OBR, this);
				if (ActiveController is GCE)
					(ActiveController as GCE).BBR = BodyTemplateView;
			}
		}

		protected override void TQR()
		{
			// Nothing changes unless BQR is true.
			if (!BQR)
				return;

			// Both favorite flags come from ShowOnlyFavorites. When only favorites are shown, the
			// active button appears; otherwise the inactive one does.
			showFavoriteActive = ListController.ShowOnlyFavorites;
			showFavoriteInactive = !ListController.ShowOnlyFavorites;
			showMailButton = IsMailEnabled;
			if (IsShown)
				AddBarButtons();
		}

		private void SendMail()
		{
			// The body is the mail template with favorites filled in, parsed as HTML and passed to
			// RTE.R with the other arguments empty.
			string body = GetMailBody();
			StartActivity(RTE.R(string.Empty, string.Empty, Html.FromHtml(body), string.Empty));
		}

		private void SwitchButton_Click(object sender, EventArgs e)
		{
			SwitchToNextView();
		}

		private void AddListController()
		{
			// The template views may still be null here; CreateTemplateViews assigns them later.
			// The indexer is enabled when the grouping setting parses as true or either of the two
			// field settings is non-blank.
			var controller = new GCE(ListController, HeaderTemplateView, BodyTemplateView);
			controller.TemplatePropertyName = VYQ.Q(85249);
			controller.OBR = DefaultViewName;
			controller.RetainInstance = true;
			controller.TopImage = wr();

			// Read through the indexer that takes two keys.
			string groupSetting = this[new string[] { VYQ.Q(156327), VYQ.Q(156360) }];
			controller.IsIndexerEnabled = A.WQR.U(groupSetting) ||
										!string.IsNullOrWhiteSpace(this[VYQ.Q(156383)]) ||
										!string.IsNullOrWhiteSpace(this[VYQ.Q(156404)]);
			controllers.Add(controller);
		}

		private void AddMapController()
		{
			// Like the other Add*Controller methods, this shares ListController, sets
			// RetainInstance and appends to controllers, so the add order follows EnabledViews.
			var controller = new PCE(ListController);
			controller.RetainInstance = true;
			controllers.Add(controller);
		}

		private void AddGraphController()
		{
			var controller = new HLE(ListController);
			controller.RetainInstance = true;
			controllers.Add(controller);
		}

		private void AddCoverFlowController()
		{
			var controller = new JLE(ListController);
			controller.RetainInstance = true;
			// The cover flow controller gets DefaultViewName like the list controller does. The
			// DefaultViewName setter keeps both up to date.
			controller.bn_ = DefaultViewName;
			controllers.Add(controller);
		}

		private void AddScriptController()
		{
			var controller = new ECE(ListController);
			controller.RetainInstance = true;
			controllers.Add(controller);
		}

		private void AddPagerController()
		{
			var controller = new KIE(ListController);
			controller.RetainInstance = true;
			controller.TemplatePropertyName = VYQ.Q(85249);
			controllers.Add(controller);
		}

		/// <summary>
		/// Only the first parameter is bound. Its Value is shown as text, or its DefaultValue when
		/// Value is null. Firing JL runs the provider again. Callers pass a non-empty list; with an
		/// empty one, searchView keeps its current value.
		/// </summary>
		private void ShowParameterSearch(EKR provider, List<WSInputParameter> parameters)
		{
			if (parameters.Count > 0)
			{
				searchView = new UX(((YO)this).OBR, ApplicationItem.Style);
				object value = parameters.FirstOrDefault().Value ?? parameters.FirstOrDefault().DefaultValue;
				searchView.BBR = A.WQR.amu(value);
				searchView.OBR.ParameterBinding = parameters.FirstOrDefault();
				searchView.JL += () => provider.Execute();
			}

			ShowSearchView(searchView);
		}

		private void ShowFieldSearch()
		{
			// Field search needs loaded data (ListController.OBR) to build its filter, so before
			// the first load this logs and returns. DisplayResults calls SetupSearch after each
			// display, which retries it.
			if (ListController.OBR == null || searchView != null)
			{
				AXR.KE(VYQ.Q(156427), new object[0]);
				return;
			}

			UIManager.Execute(CreateFieldSearch);
		}

		/// <summary>
		/// Storing the view makes HasSearchView true, which stops SetupSearch from adding a second
		/// search view. The view is added to the frame container, which is then made visible.
		/// </summary>
		private void ShowSearchView(UX view)
		{
			if (view == null)
				return;

			searchView = view;
			view.OBR = OnSearchCompleted;

			var root = KS.FindViewById<FrameLayout>(2131427507);
			root.AddView(view);
			root.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Builds the target the same way OpenItem does, but raises RKE with a QYR instead of
		/// navigating. If raising the event throws, the list is shown instead. Any other failure is
		/// logged.
		/// </summary>
		private void OpenSingleItem(CMSListContent item)
		{
			try
			{
				GKR target = CreateApplicationItem(item, null);
				if (target != null)
				{
					target = UIManager.PreInitializeWidget(target);
					// The target takes C from this screen's style.
					target.Style.C = ApplicationItem.Style.C;

					try
					{
						VQE.R(RKE, this, () => new QYR(ApplicationItem, target));
					}
					catch
					{
						RefreshDisplay();
					}
				}
			}
			catch (Exception ex)
			{
				AXR.H(ex);
			}
		}

		/// <summary>
		/// Displays ActiveController only when it differs from the one shown and this.C() is false.
		/// Otherwise displayedController stays as it was, so a later call can still show it.
		/// </summary>
		private void ShowActiveController(OLE previous)
		{
			if (displayedController != ActiveController)
			{
				if (!this.C())
				{
					displayedController = ActiveController;
					ActiveController.DisplayAt(this, 2131427508, -1, -1, false, null);
				}
			}
		}

		/// <summary>
		/// The icon shows the view passed in. Callers pass the next controller's view, so the icon
		/// shows where a tap leads. A null icon leaves the previous image in place.
		/// </summary>
		private void SetSwitchButton(bool visible, Pelvedor.Environment.DataListView view)
		{
			if (switchViewButton.abd())
				return;

			if (visible)
			{
				Drawable icon = GetViewIcon(view, QSE.T(Color.Black, 0.8f));
				if (!icon.C())
					switchViewButton.SetImageDrawable(icon);

				switchViewButton.Visibility = ViewStates.Visible;
				return;
			}

			switchViewButton.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Each icon is drawn with the given color and a second color derived from it by QSE.T.
		/// JavaScript and Pager have no icon and return null.
		/// </summary>
		private Drawable GetViewIcon(Pelvedor.Environment.DataListView view, Color color)
		{
			switch (view)
			{
			case Pelvedor.Environment.DataListView.List:
				return ZSE.Z(ApplicationItem.Style, 2130837638, color, QSE.T(color, 0.45f));
			case Pelvedor.Environment.DataListView.Map:
				return ZSE.Z(ApplicationItem.Style, 2130837639, color, QSE.T(color, 0.45f));
			case Pelvedor.Environment.DataListView.Graph:
				return ZSE.Z(ApplicationItem.Style, 2130837634, color, QSE.T(color, 0.45f));
			case Pelvedor.Environment.DataListView.CoverFlow:
				return ZSE.Z(ApplicationItem.Style, 2130837633, color, QSE.T(color, 0.45f));
			default:
				return null;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The ListController getter creates the controller on first use, so the load handlers
		/// attach whenever that getter returns a value.
		/// </summary>
		protected void AttachEvents()
		{
			if (eventsAttached)
				return;

			eventsAttached = true;

			SA += Common_ViewHidden;
			QA += Common_ViewShown;

			if (ListController != null)
			{
				ListController.HJE += ListController_Loaded;
				ListController.KWE += ListController_Failed;
			}
		}

		protected void DetachEvents()
		{
			if (!eventsAttached)
				return;

			eventsAttached = false;

			SA -= Common_ViewHidden;
			QA -= Common_ViewShown;

			if (ListController != null)
			{
				ListController.HJE -= ListController_Loaded;
				ListController.KWE -= ListController_Failed;
			}
		}

		private void Common_ViewShown(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		private void Common_ViewHidden(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		/// <summary>
		/// A failed load and a finished load both just hide the activity indicator shown in JRR.
		/// The error is not used here.
		/// </summary>
		private void ListController_Failed(object error)
		{
			HideActivityIndicator();
		}

		private void ListController_Loaded()
		{
			HideActivityIndicator();
		}
		#endregion

		#region Settings
		internal bool SkipsListWithOneItem
		{
			// Falls back through VGR.R when the setting is unset. The setter stores
			// bool.ToString(), "True" or "False".
			get { return A.WQR.U(VGR.R(this[VYQ.Q(156532)], VYQ.Q(82877))); }
			set { this[VYQ.Q(156532)] = value.ToString(); }
		}

		internal bool IsSearchEnabled
		{
			// Returns false only when the flag does not parse as true and both field lists are
			// blank. For example, with the flag off, SearchFieldList empty and
			// SearchLookupFieldList "a", it returns true. Setting this to false therefore does not
			// turn search off while either list is filled.
			get
			{
				if (!A.WQR.U(this[VYQ.Q(156571)]))
				{
					if (string.IsNullOrWhiteSpace(SearchFieldList))
						return !string.IsNullOrWhiteSpace(SearchLookupFieldList);
				}
				return true;
			}
			set { this[VYQ.Q(156571)] = value.ToString(); }
		}

		internal bool ShowsParentItemInHeader
		{
			get { return A.WQR.U(this[VYQ.Q(156596)]); }
			set { this[VYQ.Q(156596)] = value.ToString(); }
		}

		internal string DefaultViewName
		{
			// Falls back to an entry in MGR.Y when unset. The setter also updates the list and
			// cover flow controllers that already exist, so they pick up the new name without
			// being rebuilt.
			get { return VGR.R(this[VYQ.Q(156641)], MGR.Y[VYQ.Q(156660)]); }
			set
			{
				this[VYQ.Q(156641)] = value;

				var listView = GetController(Pelvedor.Environment.DataListView.List) as GCE;
				if (listView != null)
					listView.OBR = value;

				var coverFlow = GetController(Pelvedor.Environment.DataListView.CoverFlow) as JLE;
				if (coverFlow != null)
					coverFlow.bn_ = value;
			}
		}

		internal string EmptyMessage
		{
			// Falls back to an MGR.Y entry when no empty text is configured.
			get { return VGR.R(this[VYQ.Q(115481)], MGR.Y[VYQ.Q(114785)]); }
		}

		internal string SearchFieldList
		{
			get { return this[VYQ.Q(156711)]; }
		}

		internal string SearchLookupFieldList
		{
			get { return this[VYQ.Q(156736)]; }
		}

		internal string SortFieldList
		{
			get { return this[VYQ.Q(156773)]; }
		}

		internal bool IsMailEnabled
		{
			get { return A.WQR.U(this[VYQ.Q(156794)]); }
		}
		#endregion

		#region Properties
		internal EKR DataProvider
		{
			// The id is read from ApplicationItem. Returns null when that setting does not parse
			// as a Guid.
			get
			{
				Guid? id = A.WQR.ams(ApplicationItem[VYQ.Q(156817)]);
				if (id.HasValue)
					return JIR.MitaDex.QR.akg(id.Value);
				return null;
			}
		}

		internal virtual QAR ListController
		{
			// Created lazily. It first tries kf, creating it through XQR<WIR>(); the override of
			// XQR sets ApplicationItem, sort fields and grouping. If the result is not a QAR, a
			// bare QAR is made without that setup and a message is logged with the widget.
			get
			{
				if (listController == null)
				{
					if (kf == null)
						kf = XQR<WIR>();

					listController = kf as QAR;
					if (listController == null)
					{
						listController = new QAR()
						{
							ApplicationItem = ApplicationItem,
						};

						AXR.H(VYQ.Q(156846), new object[] { ApplicationItem.Widget });
					}
				}

				return listController;
			}
		}

		internal Pelvedor.Environment.DataListView DefaultViewType
		{
			// The stored integer is converted with Enum.ToObject, which does not check it against
			// the enum's values. A number that matches no view finds no controller, and
			// CreateControllers then falls back to the first one.
			get { return (Pelvedor.Environment.DataListView)Enum.ToObject(typeof(Pelvedor.Environment.DataListView), A.WQR.amt(this[VYQ.Q(156945)])); }
		}

		internal List<Pelvedor.Environment.DataListView> EnabledViews
		{
			get
			{
				// Each of the five flags goes through NGR.R with its view, in List, Map, Graph,
				// CoverFlow, JavaScript order. Only when that list is empty is the delimited list
				// of names parsed. Enum.Parse throws on a name it does not know, Distinct drops
				// repeats, and Pager can only come from that names list.
				if (enabledViews == null)
				{
					var list = new List<Pelvedor.Environment.DataListView>();
					list = NGR.R(list, A.WQR.U(this[VYQ.Q(156968)]), Pelvedor.Environment.DataListView.List);
					list = NGR.R(list, A.WQR.U(this[VYQ.Q(157003)]), Pelvedor.Environment.DataListView.Map);
					list = NGR.R(list, A.WQR.U(this[VYQ.Q(157036)]), Pelvedor.Environment.DataListView.Graph);
					list = NGR.R(list, A.WQR.U(this[VYQ.Q(157073)]), Pelvedor.Environment.DataListView.CoverFlow);
					list = NGR.R(list, A.WQR.U(this[VYQ.Q(157118)]), Pelvedor.Environment.DataListView.JavaScript);
					if (list.Count > 0)
					{
						enabledViews = list;
						return enabledViews;
					}

					string[] names = VGR.R(this[VYQ.Q(157159)], VYQ.Q(331)).Split(new string[] { VYQ.Q(157170) }, StringSplitOptions.RemoveEmptyEntries);
					enabledViews = names.Select(name => (Pelvedor.Environment.DataListView)Enum.Parse(typeof(Pelvedor.Environment.DataListView), name)).Distinct().ToList();
				}
				return enabledViews;
			}
		}
		#endregion

		#region Methods
		protected virtual void OpenItem(CMSListContent item)
		{
			OpenItem(item, null, true);
		}

		/// <summary>
		/// When the script handles the selection event, SelectedItem is set before the event runs.
		/// Navigation to the created item still follows.
		/// </summary>
		protected virtual void OpenItem(CMSListContent item, HIR arguments, bool animated)
		{
			if (Script != null)
			{
				if (Script.HasEvent(VYQ.Q(103245), VYQ.Q(104006)))
				{
					SelectedItem = item;
					Script.ExecuteEvent(VYQ.Q(103245), VYQ.Q(104006), null, 0);
				}
			}

			GKR target = CreateApplicationItem(item, arguments);
			if (target != null)
			{
				RQE.R(target, false);
				HQR(target, animated);
			}
		}

		/// <summary>
		/// Changes ApplicationItem itself: KeyValue becomes the item's Name, and client-only
		/// children are removed for good. For example, children [A client-only, B] leave one child,
		/// so B's ControllerType is used; two or more children use YV, and none returns null.
		/// Loaded data (ListController.OBR) is required. Arguments overwrite existing keys.
		/// </summary>
		protected virtual GKR CreateApplicationItem(CMSListContent item, HIR arguments)
		{
			if (item == null)
			{
				AXR.RE(VYQ.Q(157175), new object[0]);
				return null;
			}

			ApplicationItem.KeyValue = item.Name;

			// Remove the client-only children
			ApplicationItem.Children.RemoveAll(child => child.IsClientOnly);

			Type controllerType;
			switch (ApplicationItem.Children.Count)
			{
			case 0:
				return null;
			case 1:
				controllerType = ApplicationItem.Children.First().ControllerType;
				break;
			default:
				controllerType = typeof(YV);
				break;
			}

			if (ListController.OBR == null)
				return null;

			GKR result = SFR.U(ApplicationItem, ListController.OBR, item, controllerType);
			if (result == null)
				return null;

			if (arguments != null)
			{
				foreach (KeyValuePair<string, object> argument in arguments)
					result.Arguments[argument.Key] = argument.Value;
			}

			// A GIE target with a blank setting gets the value that GKR.FindFirst returns for
			// ApplicationItem.
			if (result.ControllerType == typeof(GIE))
			{
				if (string.IsNullOrWhiteSpace(result[VYQ.Q(105412)]))
					result[VYQ.Q(105412)] = GKR.FindFirst(VYQ.Q(157206), new GKR[] { ApplicationItem });
			}

			// These two settings are copied from this item to the new one through AGR.R.
			AGR.R(result, VYQ.Q(157235), ApplicationItem[VYQ.Q(157235)], true);
			AGR.R(result, VYQ.Q(157262), ApplicationItem[VYQ.Q(157262)], true);

			return result;
		}

		/// <summary>
		/// The template setting is copied first into the key that the list and pager controllers
		/// use as TemplatePropertyName. Controllers are created before search and templates,
		/// because CreateFieldSearch calls UpdateSwitchButton and CreateTemplateViews hands views
		/// to the active controller. Setup runs once, so MA gets a single handler.
		/// </summary>
		protected virtual void Setup()
		{
			FGR.R(this[VYQ.Q(157291)], SetTemplateProperty);
			CreateControllers();
			SetupSearch();
			LoadTemplateViews();
			LoadHeaderDataAsync();
			MA += MarkRefreshable;

			foreach (OLE controller in controllers)
			{
				controller.ItemSelected = OpenItem;
				controller.PullToRefreshHandler = Reload;
			}
		}

		protected virtual Task ReloadAsync()
		{
			// Runs the blocking ReloadAndWait on the thread pool.
			return Task.Run(new Action(ReloadAndWait));
		}

		protected virtual Task LoadHeaderDataAsync()
		{
			return Task.Run(new Action(LoadHeaderData));
		}

		/// <summary>
		/// Handles the event once: it unsubscribes before applying the data.
		/// </summary>
		protected virtual void OnHeaderDataLoaded(object sender, IHE e)
		{
			var provider = sender as EKR;
			if (provider != null)
			{
				provider.OR -= OnHeaderDataLoaded;
				ApplyHeaderData(provider);
			}
		}

		/// <summary>
		/// Looks up the header property in the provider result by the configured Guid's string
		/// form. Its First is bound to the header template on the UI thread. Missing pieces return
		/// quietly.
		/// </summary>
		protected virtual void ApplyHeaderData(EKR provider)
		{
			if (provider == null)
				return;

			AER result = provider.Result;
			if (result == null)
				return;

			Guid? headerId = A.WQR.ams(this[VYQ.Q(157320)]);
			if (headerId.HasValue && HeaderTemplateView != null)
			{
				var header = result.GetProperty(headerId.Value.ToString()) as PKR;
				if (header != null)
					UIManager.Execute(() => HeaderTemplateView.ZE(header.First, false));
			}
		}

		internal OLE GetController(Pelvedor.Environment.DataListView view)
		{
			// Returns the first controller whose GGR matches, or null when that view is not
			// enabled.
			return controllers.FirstOrDefault(c => c.GGR == view);
		}

		/// <summary>
		/// For example, data loaded at 10:00 and checked at 10:06 gives 10:05 &lt; 10:06, so the
		/// W.AE check on the provider decides. It needs a provider, refreshAllowed, and a load time
		/// other than DateTime.MinValue, which means never loaded. It reads the field, so it never
		/// creates the controller.
		/// </summary>
		protected bool NeedsRefresh
		{
			get
			{
				// Refresh lists that are older than 5 minutes
				EKR provider = DataProvider;
				if (provider != null)
				{
					if (refreshAllowed && listController != null)
					{
						if (listController.FOR != DateTime.MinValue)
						{
							if (listController.FOR.AddMinutes(5) < DateTime.Now)
								return !JIR.XIR.W.AE(provider);
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Returns true at once when any template view exists, which makes repeated calls from FQR
		/// and Setup cheap. With no header layout set and the parent shown in the header, the
		/// header layout is formatted from the parent DataList's template property. Both views are
		/// bound to ((YO)this).OBR. Returns false when no layout parses.
		/// </summary>
		protected virtual bool LoadTemplateViews()
		{
			if (HeaderTemplateView != null || BodyTemplateView != null)
				return true;

			string layout = this[VYQ.Q(157373)];
			if (string.IsNullOrEmpty(layout))
			{
				if (ShowsParentItemInHeader)
				{
					GKR parent = SFR.U(ApplicationItem, typeof(DataListApplicationItemView), false);
					if (parent != null)
						layout = string.Format(VYQ.Q(157402), parent[VYQ.Q(85249)]);
				}
			}
			SSR header = string.IsNullOrEmpty(layout) ? null : FSR.GE(layout);

			layout = this[VYQ.Q(157580)];
			SSR body = string.IsNullOrEmpty(layout) ? null : FSR.GE(layout);

			if (header != null || body != null)
			{
				CreateTemplateViews(header, body);

				object context = ((YO)this).OBR;
				if (HeaderTemplateView != null)
					HeaderTemplateView.ZE(context, false);
				if (BodyTemplateView != null)
					BodyTemplateView.ZE(context, false);
				return true;
			}

			return false;
		}

		/// <summary>
		/// With no enabled views, a single list controller is made. Otherwise List and any value
		/// with no case of its own get a list controller. For example, views [Map, List] with
		/// default Graph give [PCE, GCE] and make PCE active.
		/// </summary>
		private void CreateControllers()
		{
			if (EnabledViews.Count == 0)
			{
				AddListController();
				ActiveController = controllers.FirstOrDefault(c => c.GGR == Pelvedor.Environment.DataListView.List);
				UpdateSwitchButton();
				return;
			}

			foreach (Pelvedor.Environment.DataListView view in EnabledViews)
			{
				switch (view)
				{
				case Pelvedor.Environment.DataListView.Map:
					AddMapController();
					break;
				case Pelvedor.Environment.DataListView.Graph:
					AddGraphController();
					break;
				case Pelvedor.Environment.DataListView.CoverFlow:
					AddCoverFlowController();
					break;
				case Pelvedor.Environment.DataListView.JavaScript:
					AddScriptController();
					break;
				case Pelvedor.Environment.DataListView.Pager:
					AddPagerController();
					break;
				default:
					AddListController();
					break;
				}
			}

			ActiveController = controllers.FirstOrDefault(c => c.GGR == DefaultViewType) ?? controllers.FirstOrDefault();
			UpdateSwitchButton();
		}

		private EKR FindDataProvider(Guid id)
		{
			// Guid.Empty returns null without a lookup. Otherwise the provider is found by SY
			// among the application info's Webservices, and a message is logged when no info is
			// available.
			if (Equals(Guid.Empty, id))
				return null;

			ApplicationInfo info = OXR.ct_.H<CTR>().WE;
			if (info != null)
				return info.Webservices.FirstOrDefault(w => w.SY == id);

			AXR.RE(VYQ.Q(157609), new object[] { id });
			return null;
		}

		/// <summary>
		/// Tries three sources in order: the provider's searchable parameters, then prefixed
		/// entries in the search fields that match provider parameters, then the plain field
		/// search. After a search view exists, every call returns at once.
		/// </summary>
		protected virtual void SetupSearch()
		{
			if (HasSearchView)
				return;

			EKR provider = FindDataProvider(A.WQR.amr(this[VYQ.Q(156817)]));
			if (provider != null)
			{
				List<WSInputParameter> providerParameters = provider.SY;
				List<WSInputParameter> searchable = providerParameters.Where(p => p.IsSearchable).ToList();
				if (searchable.Count > 0)
				{
					ShowParameterSearch(provider, searchable);
					return;
				}
			}

			// && binds tighter than ||, so this returns when search is disabled or when both field
			// lists are empty.
			if (!IsSearchEnabled || string.IsNullOrEmpty(SearchFieldList) && string.IsNullOrEmpty(SearchLookupFieldList))
				return;

			string[] fields = SearchFieldList.Split(new string[] { VYQ.Q(157170) }, StringSplitOptions.RemoveEmptyEntries);
			// Prefixed entries are stripped and matched to provider parameter names regardless of
			// case. When none match, this falls through to field search.
			if (fields.Any(f => f.Trim().StartsWith(VYQ.Q(158169), StringComparison.OrdinalIgnoreCase)) && provider != null)
			{
				List<string> names = fields.Select(f => f.Trim()).Select(StripParameterPrefix).ToList();
				List<WSInputParameter> providerParameters = provider.SY;
				List<WSInputParameter> parameters = providerParameters.Where(p => names.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToList();
				if (parameters.Count > 0)
				{
					ShowParameterSearch(provider, parameters);
					return;
				}
			}

			ShowFieldSearch();
		}

		/// <summary>
		/// Toggles the favorites-only filter, calls QSR, and redisplays. RefreshDisplay runs even
		/// when there is no controller.
		/// </summary>
		protected override void RSR()
		{
			if (ListController != null)
			{
				ListController.ShowOnlyFavorites = !ListController.ShowOnlyFavorites;
				QSR();
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Every QAR built through the base is given ApplicationItem and configured in this order:
		/// sort, index grouping, distinct grouping. Order matters because ApplyDistinctGrouping
		/// assigns GroupByExpression again whenever it treats the list as grouped.
		/// </summary>
		protected override T XQR<T>()
		{
			T result = base.XQR<T>();
			var list = result as QAR;
			if (list != null)
			{
				list.ApplicationItem = ApplicationItem;
				ApplySortFields(list, ApplicationItem);
				ApplyIndexGrouping(list, ApplicationItem);
				ApplyDistinctGrouping(list, ApplicationItem);
				listController = list;
			}
			return result;
		}

		/// <summary>
		/// Wraps around. With three controllers and the last one active, index 2 is not less than
		/// 2, so controllers[0] is returned. A single controller returns itself, and an active
		/// controller missing from the list gives IndexOf -1 and returns controllers[1], or itself
		/// when there is only one.
		/// </summary>
		private OLE GetNextController()
		{
			if (ActiveController == null || controllers.Count < 1)
			{
				AXR.EE(VYQ.Q(157692), new object[0]);
				return null;
			}

			if (controllers.Count == 1)
				return ActiveController;

			int index = controllers.IndexOf(ActiveController);
			if (index < controllers.Count - 1)
				return controllers[index + 1];

			return controllers[0];
		}

		private void OnDisplayRequested()
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Returns null, not a task, when a display pass is already pending, so callers must not
		/// await the result without checking it.
		/// </summary>
		protected Task RefreshDisplay()
		{
			if (displayPending)
				return null;

			displayPending = true;

			Task task = Task.Run(new Action(DisplayResults));
			task.ConfigureAwait(false);
			return task;
		}

		/// <summary>
		/// Reloads when the provider flag is set, or when its timeout exceeds 5 seconds and more
		/// than that time has passed since W.CE. For example, a 60 s timeout last hit 90 s ago
		/// reloads. It also reloads when AGR.R finds no item sharing this provider and some
		/// parameter is bound, except in a live view session.
		/// </summary>
		protected virtual bool ShouldReloadOnDisplay()
		{
			EKR provider = DataProvider;
			if (provider != null)
			{
				if (provider.SY)
					return true;
			}

			if (provider != null)
			{
				TimeSpan? timeout = provider.SY;
				if (timeout.HasValue)
				{
					if (timeout.Value.TotalSeconds > 5)
					{
						TimeSpan elapsed = DateTime.Now - JIR.XIR.W.CE(provider);
						if (elapsed.TotalSeconds > provider.SY.Value.TotalSeconds)
							return true;
					}
				}
			}

			if (!AGR.R(ApplicationItem, new Func<GKR, bool>(SharesDataProvider)) && provider != null)
			{
				List<WSInputParameter> parameters = provider.SY;
				if (parameters.Any(p => p.IsParameterBound))
					return !JIR.InLiveviewSession;
			}

			return false;
		}

		internal override void GTR()
		{
			base.GTR();
		}

		/// <summary>
		/// The result may be an exception, which is logged. The display is refreshed in every case.
		/// </summary>
		private void OnSearchCompleted(object result)
		{
			var error = result as Exception;
			if (error != null)
				AXR.KE(error);

			RefreshDisplay();
		}

		private void OnSearchPerformed(string text)
		{
			RefreshDisplay();
		}

		private void OnDataChanged()
		{
			RefreshDisplay();
		}

		protected override void YTR(ICollection<CMSListContent> items)
		{
			base.YTR(items);
			RefreshDisplay();
		}

		/// <summary>
		/// For example, with [List, Map, Graph] and List active, Map becomes active and the button
		/// shows the Graph icon. With one controller, the same controller is returned and nothing
		/// is redisplayed.
		/// </summary>
		protected void SwitchToNextView()
		{
			OLE next = GetNextController();
			if (next != null)
			{
				OLE previous = ActiveController;
				ActiveController = next;
				ShowActiveController(previous);

				OLE following = GetNextController();
				if (following != null)
					SetSwitchButton(true, following.GGR);
			}
		}

		/// <summary>
		/// Hides the button when there is only one controller, or when next.C() is true for the
		/// next controller.
		/// </summary>
		private void UpdateSwitchButton()
		{
			bool hasSeveralViews = controllers.Count > 1;
			if (hasSeveralViews)
			{
				OLE next = GetNextController();
				if (!next.C())
				{
					SetSwitchButton(true, next.GGR);
					return;
				}
			}

			SetSwitchButton(false, Pelvedor.Environment.DataListView.List);
		}

		/// <summary>
		/// Each regex match in the mail template is replaced by the favorites text, and then one
		/// fixed token is removed from the result.
		/// </summary>
		protected string GetMailBody()
		{
			string body = Regex.Replace(this[VYQ.Q(157769)], VYQ.Q(157786), new MatchEvaluator(BuildFavoritesText));
			body = (body ?? string.Empty).Replace(VYQ.Q(96426), "");
			return body;
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			foreach (OLE controller in controllers)
			{
				controller.ApplyTheme();
			}
		}

		public bool RZR
		{
			// True only when some EGE controller reports RZR and ApplicationItem has children.
			get
			{
				if (controllers != null)
				{
					if (controllers.Any(c => c is EGE && (c as EGE).RZR))
						return ApplicationItem.Children.Count > 0;
				}
				return false;
			}
		}

		public bool QZR
		{
			get { return favoritesSelectable; }
			// The setter pushes the flag to each EGE controller. The getter returns the stored
			// value.
			set
			{
				favoritesSelectable = value;
				foreach (OLE controller in controllers)
				{
					if (controller is EGE)
						(controller as EGE).QZR = value;
				}
			}
		}

		/// <summary>
		/// Groups by RDR.I of the index field's value. A null or empty value uses an MGR.Y fallback
		/// label instead. An unset index field leaves GroupByExpression untouched.
		/// </summary>
		internal static void ApplyIndexGrouping(QAR list, GKR item)
		{
			YWR.R(VYQ.Q(157905), list);
			YWR.R(VYQ.Q(153088), item);

			string indexField = item[VYQ.Q(156404)];
			if (string.IsNullOrEmpty(indexField))
				return;

			list.GroupByExpression = content =>
			{
				string value = A.WQR.amu(content.GetValue(indexField)) ?? MGR.Y[VYQ.Q(272685)];
				if (string.IsNullOrEmpty(value))
					value = MGR.Y[VYQ.Q(272685)];
				return RDR.I(value);
			};
		}

		internal static void ApplyDistinctGrouping(QAR list, GKR item)
		{
			YWR.R(VYQ.Q(157905), list);
			YWR.R(VYQ.Q(153088), item);

			// DistinctField is always assigned, even when no grouping follows.
			list.DistinctField = item[VYQ.Q(157932)];

			bool grouped;
			// The list counts as grouped when the grouping flag is true or either field setting is
			// non-blank.
			if (!A.WQR.U(item[VYQ.Q(156360)]) && string.IsNullOrEmpty(item[VYQ.Q(156404)]))
				grouped = !string.IsNullOrEmpty(item[VYQ.Q(156383)]);
			else
				grouped = true;

			if (grouped)
			{
				// Prefers the first field setting and falls back to the second. If both are empty,
				// it logs and returns without assigning a GroupByExpression.
				string groupField = VGR.R(item[VYQ.Q(156383)], item[VYQ.Q(156404)]);
				if (string.IsNullOrEmpty(groupField))
				{
					AXR.KE(VYQ.Q(157959), new object[0]);
					return;
				}

				bool alphabetically = A.WQR.U(VGR.R(item[VYQ.Q(158054)], VYQ.Q(82877)));
				list.GroupByExpression = content =>
				{
					string text;
					object value = content.GetValue(groupField);
					// List values all go into one group with an empty name. When alphabetical
					// grouping is on, the text is passed through GCE.BBR.
					if (value is List<object>)
						text = string.Empty;
					else
						text = A.WQR.amu(value);

					if (!alphabetically)
						return text;
					return GCE.BBR(text);
				};
			}
		}

		internal static void ApplySortFields(QAR list, GKR item)
		{
			YWR.R(VYQ.Q(157905), list);
			YWR.R(VYQ.Q(153088), item);

			// Splits on either of two separators. An unset setting gives an empty array, which is
			// still passed to NOR.
			string[] fields = VGR.R(item[VYQ.Q(156773)], string.Empty).Split(new string[] { VYQ.Q(157170), VYQ.Q(133593) }, StringSplitOptions.RemoveEmptyEntries);
			list.NOR(fields);
		}

		private static void OpenFirstItem(DataListApplicationItemView view, HIR arguments, bool animated)
		{
			IEnumerable<IGrouping<string, CMSListContent>> groups = view.ListController.VOR();
			// Takes the first item of the first non-empty group, in group order.
			CMSListContent first = groups.SelectMany(g => g.ToList()).FirstOrDefault();
			if (first != null)
				view.OpenItem(first, arguments, animated);
		}

		internal override Pelvedor.Scripting.Scope FQR()
		{
			// When template views are available, the scope wraps the base scope together with the
			// body template view.
			if (LoadTemplateViews())
				return new ASR(base.FQR(), BodyTemplateView);

			return base.FQR();
		}
		#endregion

		#region Scripting
		[UPE("Filter", false)]
		internal static string GetScriptFilter(GKR item)
		{
			// Scripts read and write the filter setting on the given item, not on this screen.
			YWR.R(VYQ.Q(134135), item);
			return item[VYQ.Q(158093)];
		}

		[UPE("Filter", true)]
		internal static void SetScriptFilter(GKR item, string value)
		{
			YWR.R(VYQ.Q(134135), item);
			item[VYQ.Q(158093)] = value;
		}

		[UPE("DataList", false), FPE("DataList")]
		internal static PKR GetScriptDataList(GKR item)
		{
			YWR.R(VYQ.Q(134135), item);
			QAR controller = Pelvedor.Widgets.DataList.DLExtensions.G(item);
			if (controller != null)
			{
				IEnumerable<IGrouping<string, CMSListContent>> groups = controller.VOR();
				if (groups != null)
				{
					PKR data = controller.OBR;
					if (data != null)
					{
						List<CMSListContent> items = groups.SelectMany(g => g.ToList()).ToList();
						return SFR.U(data, items);
					}
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Only when favorites can be selected, a CMSListContent value is forwarded through R to
		/// each GRQ controller. Other values are ignored.
		/// </summary>
		internal override void OQR(object value)
		{
			if (QZR)
			{
				if (value is CMSListContent)
				{
					foreach (OLE controller in controllers)
					{
						if (controller is GRQ)
							(controller as GRQ).R(value as CMSListContent);
					}
				}
			}
		}

		#region Helpers
		private static void ReleaseView(View view)
		{
			view.J();
		}

		private static void ReleaseChildView(View view)
		{
			view.J();
		}

		private static void ReleaseTemplateView(FSR templateView)
		{
			templateView.VisualRoot.J();
		}

		private static void ReleaseOtherTemplateView(FSR templateView)
		{
			templateView.VisualRoot.J();
		}

		private void DetachSwitchButton(ImageButton button)
		{
			button.Click -= SwitchButton_Click;
		}

		/// <summary>
		/// Runs through UIManager.Execute and returns if this.C() is true. The listController field
		/// is used directly, because ShowFieldSearch has already checked that ListController has
		/// data. Exceptions are passed to Debug and no search view is shown.
		/// </summary>
		private void CreateFieldSearch()
		{
			try
			{
				if (this.C())
					return;

				UpdateSwitchButton();

				var search = new WN(((YO)this).OBR, ApplicationItem.Style);
				search.MI += OpenFromSearch;
				search.VL += OnSearchPerformed;

				string[] fields = SearchFieldList.Split(new string[] { VYQ.Q(157170) }, StringSplitOptions.RemoveEmptyEntries);
				string[] lookupFields = SearchLookupFieldList.Split(new string[] { VYQ.Q(157170) }, StringSplitOptions.RemoveEmptyEntries);
				// The search view builds the filter from the loaded data and both field lists, and
				// the list controller applies it as SearchFilter.
				listController.SearchFilter = search.OBR(listController.OBR, fields, lookupFields);

				ShowSearchView(search);
			}
			catch (Exception ex)
			{
				ex.Debug(null, true, false);
			}
		}

		private void OpenFromSearch(GKR item)
		{
			UIManager.StartActivity(item, new Action<YO>(OBR));
		}

		private void Subscribe(ZV view)
		{
			view.MQ += BBR;
		}

		private void Unsubscribe(ZV view)
		{
			view.MQ -= BBR;
		}

		private static void ResetSearchView(WN view)
		{
			view.BBR();
		}

		private void SetTemplateProperty(string value)
		{
			this[VYQ.Q(85249)] = value;
		}

		private void MarkRefreshable(object sender, EventArgs e)
		{
			// Lets NeedsRefresh consider staleness, which only happens after MA has fired at least
			// once.
			refreshAllowed = true;
		}

		/// <summary>
		/// Used as the pull-to-refresh handler for every controller.
		/// </summary>
		private void Reload()
		{
			ListController.VL(true);
		}

		/// <summary>
		/// Both handlers are subscribed before VL is called, so a load that finishes quickly is not
		/// missed. Returns when the loaded or failed event fires, or after 30 seconds.
		/// </summary>
		private void ReloadAndWait()
		{
			var done = new ManualResetEvent(false);
			TAR loaded = null;
			MFR failed = null;
			loaded = () =>
			{
				ListController.HJE -= loaded;
				done.Set();
			};
			failed = error =>
			{
				ListController.KWE -= failed;
				done.Set();
			};

			ListController.HJE += loaded;
			ListController.KWE += failed;
			ListController.VL(true);
			done.WaitOne(TimeSpan.FromSeconds(30));
		}

		/// <summary>
		/// Runs on a background task. The handler is subscribed before SY(true) starts the
		/// provider, and ApplyHeaderData also runs right away, in case a result is already present.
		/// The header may therefore be applied twice. Errors are logged.
		/// </summary>
		private void LoadHeaderData()
		{
			try
			{
				Guid? id = A.WQR.ams(this[VYQ.Q(158126)]);
				if (id.HasValue)
				{
					EKR provider = JIR.XIR.W.WE.akg(id.Value);
					if (provider != null)
					{
						provider.OR += OnHeaderDataLoaded;
						provider.SY(true);
						ApplyHeaderData(provider);
					}
				}
			}
			catch (Exception ex)
			{
				AXR.KE(ex);
			}
		}

		/// <summary>
		/// When the prefix occurs anywhere in the field, as many leading characters as the prefix
		/// is long are removed. Names without the prefix come back unchanged.
		/// </summary>
		private static string StripParameterPrefix(string field)
		{
			if (field.IndexOf(VYQ.Q(158169), StringComparison.OrdinalIgnoreCase) >= 0)
				return field.Substring(VYQ.Q(158169).Length);
			return field;
		}

		/// <summary>
		/// The pending flag is cleared first. On the first pass, with favorites off, the skip
		/// setting on, some non-client-only child, and exactly one item, that item is opened and
		/// the controllers are not filled. Otherwise the groups go to the active controller first,
		/// then to the rest, and search setup is retried on the UI thread.
		/// </summary>
		private void DisplayResults()
		{
			try
			{
				displayPending = false;

				bool firstTime = false;
				if (!singleItemCheckDone)
				{
					singleItemCheckDone = true;
					firstTime = true;
				}

				IEnumerable<IGrouping<string, CMSListContent>> groups = ListController.VOR();

				if (firstTime)
				{
					if (!ListController.ShowOnlyFavorites)
					{
						if (SkipsListWithOneItem)
						{
							if (ApplicationItem.Children.Count(child => !child.IsClientOnly) > 0)
							{
								if (groups != null)
								{
									List<CMSListContent> items = groups.SelectMany(g => g.ToList()).ToList();
									if (items.Count == 1)
									{
										OpenSingleItem(items.First());
										return;
									}
								}
								else
								{
									// No groups yet, so the single-item check runs again on the
									// next pass.
									singleItemCheckDone = false;
								}
							}
						}
					}
				}

				// Show the results in the active view first
				OLE active = ActiveController;
				if (active != null)
					ActiveController.OBR(groups);

				foreach (OLE controller in controllers)
				{
					if (controller != active)
						controller.OBR(groups);
				}

				UIManager.Execute(SetupSearch, this);
			}
			catch (Exception ex)
			{
				AXR.H(ex);
			}
		}

		private bool SharesDataProvider(GKR item)
		{
			// Compares the two provider id strings ignoring case.
			return string.Equals(this[VYQ.Q(156817)], item[VYQ.Q(156817)], StringComparison.OrdinalIgnoreCase);
		}

		private string BuildFavoritesText(Match match)
		{
			// Each regex match's named group becomes a template, which is rendered once for each
			// favorite in data order. For example, two favorites give the template text twice.
			// Returns an empty string when no data is loaded.
			if (ListController == null || ListController.OBR == null)
				return string.Empty;

			var template = new TZR(match.Groups[VYQ.Q(86352)].Value);
			var builder = new StringBuilder();
			PKR data = ListController.OBR;
			foreach (CMSListContent item in data.Where(i => i.IsFavorite))
			{
				builder.Append(template.GE(item));
			}
			return builder.ToString();
		}
		#endregion
	}
}
