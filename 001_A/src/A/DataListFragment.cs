/*
 * An Android fragment shows a content list through one or more switchable views (list, map, graph,
 * cover flow, JavaScript, pager). It adds a search bar, filter controls, favorite and mail
 * action-bar buttons, and reload rules. On the first OnShow, InitializeViews builds the views from
 * the settings, sets up search and filters and starts a background load; the default view is then
 * displayed and a reload is requested. Later shows either reload through CV.HO(true) when
 * NeedsReload holds, or only refresh the views. New data reaches UpdateViews, which pushes the
 * current groups to every view, the active one first. Settings are read and written through the
 * fragment's string indexer.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;
	using Pelvedor;
	using Pelvedor.Widgets.DataList;
	using Pelvedor.Scripting;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Views;
	using Android.Runtime;
	using Android.Widget;
	[QEF("DataList")]
	[EEF("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
	[QEF("Lijst")]
	[QEF("Lijst", 1)]
	internal partial class DataListFragment : DataWidgetBase<Pelvedor.CMSListContent>, IVF, TD, VP, KMF
	{
		/// <summary>
		/// True once AttachSearchBar has stored a bar; SetupSearch checks it so a second bar is
		/// never added.
		/// </summary>
		protected bool HasSearchBar
		{
			get
			{
				return searchBar != null;
			}
		}

		internal override bool IsSharingEnabled
		{
			get
			{
				return false;
			}
		}

		private SH searchBar;
		private ImageButton viewSwitchButton;
		private View mailButton;
		private bool isInitialized;
		private bool isSubscribed;
		/// <summary>
		/// The view last passed to DisplayAt; comparing it with currentView keeps the same view
		/// from being displayed twice.
		/// </summary>
		private HWF displayedView;
		private bool showFavoriteActiveButton;
		private bool showMailButton;
		private bool showFavoriteInactiveButton;
		/// <summary>
		/// Starts at -1, is updated when RemoveActionBarButtons removes the button, and is passed
		/// back to AddButtonOfType when the button is re-added.
		/// </summary>
		private int favoriteButtonIndex = -1;
		private int mailButtonIndex = -1;
		protected HWF currentView;
		private IUN dataList;
		private List<AI.DataListView> enabledViews;
		private bool hasLoaded;
		/// <summary>
		/// Stays false until OnDataSourceReady runs; NeedsReload returns false until then.
		/// </summary>
		private bool reloadAllowed;
		/// <summary>
		/// Set by UpdateViewsAsync and cleared at the start of UpdateViews, so several requests
		/// made before the queued run starts collapse into one run.
		/// </summary>
		private bool isUpdatePending;
		protected DAN filterParentControl;
		protected DAN filterControl;
		protected Action<Pelvedor.CMSListContent> itemAction;
		protected Func<Pelvedor.CMSListContent, bool> itemFilter;
		private bool isDualView;
		/// <summary>
		/// Filled in EnabledViews order by CreateViews; GetNextView cycles through views in this
		/// order.
		/// </summary>
		private readonly List<HWF> views = new List<HWF>();

		public event EventHandler<VVN> GV;

		public DataListFragment() : base(2130903087, 2131427434)
		{
		}

		/// <summary>
		/// Constructor used by Xamarin.Android when the runtime must create a managed wrapper for
		/// an existing Java object.
		/// </summary>
		protected DataListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// When view.jkn() is true, nothing is wired and base.OnViewCreated is not called.
			if (view.jkn())
			{
				return;
			}

			viewSwitchButton = FindView<ImageButton>(2131427494);
			if (!viewSwitchButton.jkn())
			{
				viewSwitchButton.Click += OnViewSwitchButtonClick;
				viewSwitchButton.SetBackgroundDrawable(VOF.G(2130837614));
				viewSwitchButton.SetPadding(2, 2, 2, 2);
				viewSwitchButton.SetScaleType(ImageView.ScaleType.CenterInside);
				// The button stays hidden until UpdateViewSwitchButton finds a second view to
				// switch to.
				viewSwitchButton.Visibility = ViewStates.Gone;
			}

			base.OnViewCreated(view, savedInstanceState);
		}

		public override void OnShow()
		{
			base.OnShow();

			// SubscribeEvents is guarded by isSubscribed, so calling it on every show adds no
			// duplicate handlers.
			SubscribeEvents();
			if (isInitialized == false)
			{
				isInitialized = true;

				InitializeViews();

				// The type check is exact, so only a view whose runtime type is ITF counts here.
				if (views.Any(view => view.GetType() == typeof (ITF)) == false)
				{
					var _ = viewSwitchButton.I<ImageButton>(10);
				}

				if (displayedView != currentView)
				{
					displayedView = currentView;
					var _ = currentView.DisplayAt(this, 2131427493, -1, -1, false, null);
				}

				ShowActivityIndicator(null);
				// The reload request carries the ShouldReload result; the activity indicator shown
				// above is hidden by the data event handlers.
				RA<object>(null, ShouldReload()).ConfigureAwait(false);
			}
			else if (NeedsReload == true)
			{
				CV.HO(true);
			}
			else
			{
				var _ = UpdateViewsAsync();
			}

			// Buttons are re-added on every show; AddActionBarButtons removes existing ones first,
			// so they do not pile up.
			AddActionBarButtons();
		}

		public override void OnHide()
		{
			// RemoveActionBarButtons does nothing unless IsShown is true, so it runs before
			// base.OnHide.
			RemoveActionBarButtons();
			UnsubscribeEvents();

			HideActivityIndicator();
			base.OnHide();
		}

		internal override void HandleDataTaskCompleted()
		{
			base.HandleDataTaskCompleted();
			HideActivityIndicator();
		}

		private void AddActionBarButtons()
		{
			if (IsShown == false || AMActionBar.IsDestroyed())
			{
				return;
			}
			// Removing first keeps repeated calls, such as from SetupFavoriteButtonInternal, from
			// adding a button twice.
			RemoveActionBarButtons();

			// The active and inactive favorite buttons exclude each other; adding either one
			// removes the info button, while the mail button is independent.
			if (showFavoriteActiveButton)
			{
				yl = AMActionBar.AddButtonOfType(DWButtonType.FavoriteActive, WN, 34, favoriteButtonIndex).V(AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}
			else if (showFavoriteInactiveButton)
			{
				yl = AMActionBar.AddButtonOfType(DWButtonType.FavoriteInactive, WN, 34, favoriteButtonIndex).V(AndroidExtensions.Ios(34));
				AMActionBar.RemoveInfoButton();
			}

			if (showMailButton)
			{
				mailButton = AMActionBar.AddButtonOfType(DWButtonType.MailButton, SendMail, 34, mailButtonIndex);
			}
		}

		private void RemoveActionBarButtons()
		{
			if (IsShown == false || AMActionBar.IsDestroyed())
			{
				return;
			}

			if (yl != null)
			{
				// Both favorite types are removed; the larger of the two returned indexes goes
				// with the previous index through HAF.N, and the result is kept for the next
				// AddButtonOfType call.
				favoriteButtonIndex = HAF.N(Math.Max(AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteActive), AMActionBar.RemoveButtonOfType(DWButtonType.FavoriteInactive)), favoriteButtonIndex);
			}

			if (mailButton != null)
			{
				mailButtonIndex = HAF.N(AMActionBar.RemoveButtonOfType(DWButtonType.MailButton), mailButtonIndex);
			}
		}

		protected override void InitScript()
		{
			base.InitScript();

			// Filter controls created before the script exists get the script here; InitScript
			// sets it only on controls that already exist.
			if (filterControl != null)
			{
				filterControl.N = Script;
			}
			if (filterParentControl != null)
			{
				filterParentControl.N = Script;
			}
		}

		private void CreateFilterControls(SAN parentFilter, SAN filter)
		{
			if (parentFilter != null)
			{
				filterParentControl = UV.G(parentFilter, ((IP)this).Context, null, ((IP)this).Context, this);
				// Only the view that is current at this moment receives the controls, and only
				// when it is a QRF list view.
				if (currentView is QRF)
				{
					(currentView as QRF).JP = filterParentControl;
				}
			}
			if (filter != null)
			{
				filterControl = UV.G(filter, ((IP)this).Context, null, ((IP)this).Context, this);
				if (currentView is QRF)
				{
					(currentView as QRF).ZP = filterControl;
				}
			}
		}

		protected override void SetupFavoriteButtonInternal()
		{
			// When CF is false, the button flags keep their old values and no buttons change.
			if (!CF)
			{
				return;
			}

			showFavoriteActiveButton = CV.ShowOnlyFavorites;
			showFavoriteInactiveButton = !CV.ShowOnlyFavorites;
			showMailButton = IsMailEnabled;

			// When the fragment is hidden, the flags are applied on the next OnShow.
			if (IsShown)
			{
				AddActionBarButtons();
			}
		}

		private void SendMail()
		{
			var html = BuildMailBody();
			// The body template's HTML is turned into styled text with Html.FromHtml and handed to
			// FIF.G, and the result starts the activity.
			StartActivity(FIF.G(string.Empty, string.Empty, global::Android.Text.Html.FromHtml(html), string.Empty));
		}

		private void OnViewSwitchButtonClick(object sender, EventArgs e)
		{
			SwitchToNextView();
		}

		private void AddListView()
		{
			var item = new QRF(CV, filterParentControl, filterControl)
			{
				TemplatePropertyName = XVA.G(85963), 
				JP = ItemTemplateName, 
				RetainInstance = true, 
				TopImage = jgb(), 
				IsIndexerEnabled = GAN.N(this[new[] { XVA.G(154191), XVA.G(154224) }]) || !string.IsNullOrWhiteSpace(this[XVA.G(154247)]) || !string.IsNullOrWhiteSpace(this[XVA.G(154268)]), 
			};
			views.Add(item);
		}

		private void AddMapView()
		{
			views.Add(new ITF(CV)
			{
				RetainInstance = true
			});
		}

		private void AddGraphView()
		{
			views.Add(new SRF(CV)
			{
				RetainInstance = true
			});
		}

		private void AddCoverFlowView()
		{
			// The cover flow view gets the item template now; later changes reach it through the
			// ItemTemplateName setter.
			views.Add(new ORF(CV)
			{
				RetainInstance = true, 
				bg_ = ItemTemplateName
			});
		}

		private void AddJavaScriptView()
		{
			views.Add(new JRF(CV)
			{
				RetainInstance = true
			});
		}

		private void AddPagerView()
		{
			views.Add(new STF(CV)
			{
				RetainInstance = true, 
				TemplatePropertyName = XVA.G(85963)
			});
		}

		private void ShowParameterSearchBar(AMWebservice webservice, List<Pelvedor.DataModel.WSInputParameter> parameters)
		{
			// Only the first parameter drives the bar; its current Value, or else its
			// DefaultValue, becomes the initial text, and each bar trigger re-executes the
			// webservice.
			if (parameters.Count > 0)
			{
				searchBar = new SH(((IP)this).Context, ApplicationItem.V)
				{
					ZP = (parameters.FirstOrDefault().Value ?? parameters.FirstOrDefault().DefaultValue).jvr(), 
					JP =
					{
						ParameterBinding = parameters.FirstOrDefault()
					}
				};
				searchBar.JP += () =>
				{
					var __ = webservice.Execute();
				};
			}

			// With no parameters searchBar is left unchanged; when called from SetupSearch it is
			// still null then, so AttachSearchBar does nothing.
			AttachSearchBar(searchBar);
		}

		private void ShowSearch()
		{
			// Logs and stops when CV.JP is null or a bar already exists; SetupSearch runs again
			// after each UpdateViews, so the field bar can still appear once data exists.
			if (CV.JP == null || searchBar != null)
			{
				var _ = LLN.O(XVA.G(154291), new object[]
				{});
				return;
			}

			HM.N(CreateFieldSearchBar);
		}

		private void AttachSearchBar(SH bar)
		{
			if (bar == null)
			{
				return;
			}
			// The bar is stored before it is shown, so HasSearchBar turns true and later
			// SetupSearch calls stop early.
			searchBar = bar;
			bar.JP = SearchHint;
			FrameLayout container = yk.FindViewById<FrameLayout>(2131427492);
			container.AddView(bar);

			container.Visibility = ViewStates.Visible;
		}

		private void RaiseItemNavigating(Pelvedor.CMSListContent content)
		{
			try
			{
				// The navigation item goes through HM.jfc and receives the application item's V.G
				// before GV is raised.
				var navigatingItem = CreateNavigationItem(content, null);
				if (navigatingItem != null)
				{
					navigatingItem = HM.jfc(navigatingItem);
					navigatingItem.V.G = ApplicationItem.V.G;
					try
					{
						HAF.G(GV, this, () => new VVN(ApplicationItem, navigatingItem));
					}
					catch
					{
						// If raising GV throws, the list is refreshed instead of navigating; any
						// other failure is logged.
						var _ = UpdateViewsAsync();
					}
				}
			}
			catch (Exception ex)
			{
				var _ = LLN.N(ex);
			}
		}

		private void DisplayCurrentView(HWF previousView)
		{
			if (displayedView != currentView)
			{
				// The view is displayed only when this.G() is false; otherwise displayedView keeps
				// its old value, so a later call retries.
				if (this.G() == false)
				{
					displayedView = currentView;
					var _ = currentView.DisplayAt(this, 2131427493, -1, -1, false, null);
				}
			}
		}

		private void UpdateViewSwitchButton(bool visible, AI.DataListView nextView)
		{
			if (viewSwitchButton.jkn())
			{
				return;
			}

			if (visible)
			{
				// The icon shows the view that the next tap switches to, not the current one.
				var drawable = GetViewIcon(nextView, FOF.G(Color.Black, 0.8f));
				if (drawable.G() == false)
				{
					viewSwitchButton.SetImageDrawable(drawable);
				}
				viewSwitchButton.Visibility = ViewStates.Visible;
			}
			else
			{
				viewSwitchButton.Visibility = ViewStates.Gone;
			}
		}

		private Drawable GetViewIcon(AI.DataListView view, Color color)
		{
			switch (view)
			{
				case AI.DataListView.List:
					return VOF.G(ApplicationItem.V, 2130837621, color, FOF.G(color, 0.45f));
				case AI.DataListView.Map:
					return VOF.G(ApplicationItem.V, 2130837622, color, FOF.G(color, 0.45f));
				case AI.DataListView.Graph:
					return VOF.G(ApplicationItem.V, 2130837617, color, FOF.G(color, 0.45f));
				case AI.DataListView.CoverFlow:
					return VOF.G(ApplicationItem.V, 2130837616, color, FOF.G(color, 0.45f));
			}
			// View types without a case here, such as JavaScript and Pager, get no icon.
			return null;
		}

		protected void SubscribeEvents()
		{
			if (isSubscribed)
			{
				return;
			}

			isSubscribed = true;
			base.WP += OnLoadDataStarted;
			base.PP += OnLoadDataCompleted;
			// The data events of CV are attached only if CV exists when this runs.
			if (CV != null)
			{
				CV.WZ += OnDataChanged;
				CV.RZ += OnDataLoadFailed;
			}
		}

		protected void UnsubscribeEvents()
		{
			if (isSubscribed == false)
			{
				return;
			}

			isSubscribed = false;
			base.WP -= OnLoadDataStarted;
			base.PP -= OnLoadDataCompleted;
			if (CV != null)
			{
				CV.WZ -= OnDataChanged;
				CV.RZ -= OnDataLoadFailed;
			}
		}

		private void OnLoadDataCompleted(object sender, EventArgs e)
		{
			// Every data event handler, including the one for a load starting, only hides the
			// activity indicator.
			HideActivityIndicator();
		}

		private void OnLoadDataStarted(object sender, EventArgs e)
		{
			HideActivityIndicator();
		}

		private void OnDataLoadFailed(object error)
		{
			HideActivityIndicator();
		}

		private void OnDataChanged()
		{
			HideActivityIndicator();
		}

		internal bool SkipSingleItem
		{
			get
			{
				// The flag is stored as bool.ToString text and read back through EMN.G with a
				// fallback and GAN.N; UpdateViews uses it to open a lone item directly on first
				// load.
				return GAN.N(EMN.G(this[XVA.G(154396)], XVA.G(83629)));
			}
			set
			{
				this[XVA.G(154396)] = value.ToString();
			}
		}

		internal bool IsSearchEnabled
		{
			get
			{
				// The setter writes only the flag, so setting false does not disable search while
				// SearchFields or SearchLookupFields is non-blank.
				return GAN.N(this[XVA.G(154435)]) || !string.IsNullOrWhiteSpace(this.SearchFields) || !string.IsNullOrWhiteSpace(this.SearchLookupFields);
			}
			set
			{
				this[XVA.G(154435)] = value.ToString();
			}
		}

		internal bool UseParentFilter
		{
			get
			{
				return GAN.N(this[XVA.G(154460)]);
			}
			set
			{
				this[XVA.G(154460)] = value.ToString();
			}
		}

		internal string ItemTemplateName
		{
			get
			{
				return EMN.G(this[XVA.G(154505)], MMN.G[XVA.G(154524)]);
			}
			set
			{
				this[XVA.G(154505)] = value;
				// Views already created get the new template name, so they need not be rebuilt.
				var list = GetView(AI.DataListView.List) as QRF;
				if (list != null)
				{
					list.JP = value;
				}
				var cf = GetView(AI.DataListView.CoverFlow) as ORF;
				if (cf != null)
				{
					cf.bg_ = value;
				}
			}
		}

		internal string SearchHint
		{
			get
			{
				return EMN.G(this[XVA.G(116934)], MMN.G[XVA.G(116242)]);
			}
		}

		internal string SearchFields
		{
			get
			{
				return this[XVA.G(154575)];
			}
		}

		internal string SearchLookupFields
		{
			get
			{
				return this[XVA.G(154600)];
			}
		}

		internal string SortFields
		{
			get
			{
				return this[XVA.G(154637)];
			}
		}

		internal bool IsMailEnabled
		{
			get
			{
				return GAN.N(this[XVA.G(154658)]);
			}
		}

		internal AMWebservice Webservice
		{
			get
			{
				// The id is read from ApplicationItem, whereas SetupSearch reads the same key
				// through this fragment's indexer and resolves it with FindWebservice.
				var webserviceId = ApplicationItem[XVA.G(154681)].jvp();

				if (webserviceId != null)
				{
					return YTN.MitaDex.G.jtf(webserviceId.Value);
				}
				else
				{
					return null;
				}
			}
		}

		internal AI.DataListView DefaultView
		{
			get
			{
				// Enum.ToObject accepts numbers with no named member, and such a value matches no
				// view, so CreateViews falls back to the first view.
				return (AI.DataListView)Enum.ToObject(typeof (AI.DataListView), this[XVA.G(154809)].jvq());
			}
		}

		internal List<AI.DataListView> EnabledViews
		{
			get
			{
				// Computed once and cached for the fragment's lifetime.
				if (enabledViews == null)
				{
					var list = new List<AI.DataListView>();
					// The individual flags are checked in the order List, Map, Graph, CoverFlow,
					// JavaScript, and that order becomes the view order.
					list = CMN.G(list, GAN.N(this[XVA.G(154832)]), AI.DataListView.List);
					list = CMN.G(list, GAN.N(this[XVA.G(154867)]), AI.DataListView.Map);
					list = CMN.G(list, GAN.N(this[XVA.G(154900)]), AI.DataListView.Graph);
					list = CMN.G(list, GAN.N(this[XVA.G(154937)]), AI.DataListView.CoverFlow);
					list = CMN.G(list, GAN.N(this[XVA.G(154982)]), AI.DataListView.JavaScript);

					if (list.Count > 0)
					{
						enabledViews = list;
						return enabledViews;
					}

					// Used only when no flag is set: pipe-separated names are parsed with
					// Enum.Parse and duplicates removed, so "List|Map|List" gives [List, Map].
					enabledViews = EMN.G(this[XVA.G(155023)], XVA.G(85235)).Split(new[]
					{
						"|", 
					}, StringSplitOptions.RemoveEmptyEntries).Select(name => (AI.DataListView)Enum.Parse(typeof (AI.DataListView), name)).Distinct().ToList();
				}
				return enabledViews;
			}
		}

		protected virtual void SelectItem(Pelvedor.CMSListContent item)
		{
			SelectItem(item, null, true);
		}

		protected virtual void SelectItem(Pelvedor.CMSListContent item, FUN arguments, bool animated)
		{
			// SelectedItem is set only when the script handles the event, and the script runs
			// before navigation.
			if (Script != null && Script.HasEvent("DataListView", XVA.G(105047)))
			{
				SelectedItem = item;

				if (Script != null)
				{
					Script.ExecuteEvent("DataListView", XVA.G(105047), null, 0);
				}
			}

			// Selection continues to navigation even when a script event ran.
			var navigationItem = CreateNavigationItem(item, arguments);

			if (navigationItem != null)
			{
				var preparedItem = GAF.G(navigationItem, false);
				JN(navigationItem, animated);
			}
		}

		protected virtual RBF CreateNavigationItem(Pelvedor.CMSListContent content, FUN arguments)
		{
			if (content == null)
			{
				var _ = LLN.V(XVA.G(155039), new object[]
				{});
				return null;
			}

			// KeyValue is set before the children are inspected, so even a null result leaves the
			// key set to this content's Name.
			ApplicationItem.KeyValue = content.Name;

			// RemoveAll changes ApplicationItem.Children itself, so client-only children stay
			// removed for every later call.
			ApplicationItem.Children.RemoveAll(child => child.IsClientOnly);

			Type type = null;

			// With no children there is no target; one child supplies its own controller type; two
			// or more use SD.
			switch (ApplicationItem.Children.Count)
			{
				case 0:
					return null;
				case 1:
					type = ApplicationItem.Children.First().ControllerType;
					break;
				default:
					type = typeof (SD);
					break;
			}

			if (CV.JP == null)
			{
				return null;
			}

			var item = IQN.G(ApplicationItem, CV.JP, content, type);
			if (item == null)
			{
				return null;
			}

			// Inject values from scripting
			if (arguments != null)
			{
				// Script arguments overwrite arguments of the same key already on the item.
				foreach (var kvp in arguments)
				{
					item.Arguments[kvp.Key] = kvp.Value;
				}
			}

			if (item.ControllerType == typeof (KTF))
			{
				// For KTF items, an empty setting is filled by RBF.FindFirst searching from
				// ApplicationItem.
				if (string.IsNullOrWhiteSpace(item[XVA.G(106453)]))
				{
					item[XVA.G(106453)] = RBF.FindFirst(XVA.G(155070), new RBF[]
							{
								ApplicationItem
							});
				}
			}

			// Two settings are copied from ApplicationItem onto the new item through LMN.G.
			LMN.G(item, XVA.G(155099), ApplicationItem[XVA.G(155099)], true);
			LMN.G(item, XVA.G(155126), ApplicationItem[XVA.G(155126)], true);

			return item;
		}

		protected virtual void InitializeViews()
		{
			// The template name callback runs first, so the views created next see it.
			XMN.G(this[XVA.G(155155)], SetTemplateName);
			CreateViews();
			SetupSearch();
			// Filters are set up before the background load starts; SetupFilters returns early if
			// CreateScriptScope already created them.
			var filtersCreated = SetupFilters();
			var loadTask = LoadInBackground();
			base.TP += OnDataSourceReady;
			foreach (var child in views)
			{
				child.ItemSelected = SelectItem;
				// Each view's pull-to-refresh triggers a full reload through CV.HO(true).
				child.PullToRefreshHandler = () =>
				{
					CV.HO(true);
				};
			}
		}

		protected virtual Task ReloadAndWaitAsync()
		{
			// The blocking ReloadAndWait runs on the thread pool, so the caller's thread is not
			// held for up to 30 seconds.
			return Task.Run(new Action(ReloadAndWait));
		}

		protected virtual Task LoadInBackground()
		{
			return Task.Run(new Action(IW));
		}

		protected virtual void ApplyWebserviceResult(AMWebservice webservice)
		{
			if (webservice == null)
			{
				return;
			}

			var results = webservice.Result;
			if (results == null)
			{
				return;
			}

			// The table id selects a property of the result; its First entry goes to the parent
			// filter through HM.N.
			var dataProviderTableId = this[XVA.G(155184)].jvp();
			if (dataProviderTableId != null && filterParentControl != null)
			{
				var tableArrayList = results.GetProperty(dataProviderTableId.Value.ToString()) as NGN;
				if (tableArrayList != null)
				{
					HM.N(() =>
							{
								filterParentControl.N(tableArrayList.First, false);
							});
				}
			}
		}

		internal HWF GetView(AI.DataListView viewType)
		{
			// Returns the first view whose AM matches, or null when none does.
			return views.FirstOrDefault(view => view.AM == viewType);
		}

		protected bool NeedsReload
		{
			get
			{
				var webservice = Webservice;
				// A reload is needed only when a webservice exists, a data source is ready, and
				// dataList has a non-default PZ time.
				if (webservice == null || reloadAllowed == false)
				{
					return false;
				}
				if (dataList == null)
				{
					return false;
				}
				if (dataList.PZ == DateTime.MinValue)
				{
					return false;
				}

				// The data must be older than five minutes: with PZ at 10:00, a check at 10:04
				// returns false and one at 10:06 continues.
				if (dataList.PZ.AddMinutes(5) >= DateTime.Now)
				{
					return false;
				}

				if (YTN.DTN.G.R(webservice))
				{
					return false;
				}
				return true;
			}
		}

		protected virtual bool SetupFilters()
		{
			// Returns true when controls already exist, so InitializeViews and CreateScriptScope
			// can both call this without building them twice.
			if (filterParentControl != null || filterControl != null)
			{
				return true;
			}

			// Setup filter webservice
			var dataFilterParentRbfPath = this[XVA.G(155237)];
			RBF filterParentRbf = null;
			if (string.IsNullOrEmpty(dataFilterParentRbfPath))
			{
				// Without an explicit path, UseParentFilter looks up a DataListFragment item
				// through IQN.G and builds the path from that item's setting.
				if (UseParentFilter)
				{
					filterParentRbf = IQN.G(ApplicationItem, typeof (DataListFragment), false);
					if (filterParentRbf != null)
					{
						dataFilterParentRbfPath = string.Format(XVA.G(155266), filterParentRbf[XVA.G(85963)]);
					}
				}
			}
			var dataFilterParentRbf = string.IsNullOrEmpty(dataFilterParentRbfPath) ? null : DAN.O(dataFilterParentRbfPath);
			var dataFilterRbfPath = this[XVA.G(155444)];
			var dataFilterRbf = string.IsNullOrEmpty(dataFilterRbfPath) ? null : DAN.O(dataFilterRbfPath);

			if (dataFilterParentRbf != null || dataFilterRbf != null)
			{
				CreateFilterControls(dataFilterParentRbf, dataFilterRbf);

				// Both controls start from this fragment's JP value as their data context.
				object dataContext = ((IP)this).JP;
				if (filterParentControl != null)
				{
					filterParentControl.N(dataContext, false);
				}
				if (filterControl != null)
				{
					filterControl.N(dataContext, false);
				}
				return true;
			}
			// False means neither a parent nor a filter path was configured.
			return false;
		}

		private void CreateViews()
		{
			// With no enabled views, a single list view is created and shown.
			if (EnabledViews.Count == 0)
			{
				AddListView();
				currentView = views.FirstOrDefault(view => view.AM == AI.DataListView.List);
			}
			else
			{
				foreach (var viewType in EnabledViews)
				{
					switch (viewType)
					{
						case AI.DataListView.List:
						AddListView();
						break;
						case AI.DataListView.Map:
						AddMapView();
						break;
						// Calendar, Distance and any unmatched type all get a list view.
						case AI.DataListView.Calendar:
						AddListView();
						break;
						case AI.DataListView.Graph:
						AddGraphView();
						break;
						case AI.DataListView.Distance:
						AddListView();
						break;
						case AI.DataListView.CoverFlow:
						AddCoverFlowView();
						break;
						case AI.DataListView.JavaScript:
						AddJavaScriptView();
						break;
						case AI.DataListView.Pager:
						AddPagerView();
						break;
						default:
						AddListView();
						break;
					}
				}
				// The DefaultView entry is shown if present, else the first view.
				currentView = (views.FirstOrDefault(view => view.AM == DefaultView) ?? views.FirstOrDefault());
			}
			UpdateViewSwitchButtonState();
		}

		private AMWebservice FindWebservice(Guid id)
		{
			// Guid.Empty means no webservice is configured, so nothing is looked up.
			if (object.Equals(Guid.Empty, id))
			{
				return null;
			}
			var appInfo = RLN.ci_.W<QON>().N;
			if (appInfo != null)
			{
				return appInfo.Webservices.FirstOrDefault(webservice => webservice.V == id);
			}
			// Logged with the id when no QON app info is available.
			var _ = LLN.V(XVA.G(155473), new object[]
			{
				id
			});
			return null;
		}

		/// <summary>
		/// Search is chosen in this order: searchable webservice parameters, then search fields
		/// carrying the parameter prefix, then the field search bar.
		/// </summary>
		protected virtual void SetupSearch()
		{
			if (HasSearchBar == true)
			{
				return;
			}

			var webservice = FindWebservice(this[XVA.G(154681)].jvo());
			if (webservice != null)
			{
				var parametersWithQuickSearch = webservice.V.Where(parameter => parameter.IsSearchable).ToList();
				if (parametersWithQuickSearch.Count > 0)
				{
					ShowParameterSearchBar(webservice, parametersWithQuickSearch);
					return;
				}
			}

			// && binds tighter than ||, so this returns when search is disabled, or when both
			// field lists are empty.
			if (this.IsSearchEnabled == false || string.IsNullOrEmpty(this.SearchFields) && string.IsNullOrEmpty(this.SearchLookupFields))
			{
				return;
			}
			var names = (this.SearchFields ?? string.Empty).Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

			if (names.Any(name => name.Trim().StartsWith(XVA.G(156033), StringComparison.OrdinalIgnoreCase)) && webservice != null)
			{
				// Entries with the prefix have it stripped, and the rest is matched
				// case-insensitively against parameter names.
				var parameterNames = this.SearchFields.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries).Select(name => name.Trim()).Where(name => name.StartsWith(XVA.G(156033), StringComparison.OrdinalIgnoreCase)).Select(name => name.Substring(XVA.G(156033).Length)).ToList();
				var list = webservice.V.Where(parameter => parameterNames.Contains(parameter.Name, StringComparer.OrdinalIgnoreCase)).ToList();
				if (list != null)
				{
					if (list.Count > 0)
					{
						ShowParameterSearchBar(webservice, list);
						return;
					}
				}
			}
			ShowSearch();
		}

		protected override void UpdateFavoriteStatus()
		{
			if (CV != null)
			{
				// The favorites toggle flips the data list's filter, and the views refresh even
				// when CV is null.
				CV.ShowOnlyFavorites = !CV.ShowOnlyFavorites;
				RN();
			}
			var _ = UpdateViewsAsync();
		}

		private HWF GetNextView()
		{
			// With one view the current view is returned, so the switch button keeps showing it.
			if (currentView == null || views.Count < 1)
			{
				var _ = LLN.I(XVA.G(155556), new object[]
				{});
				return null;
			}
			else if (views.Count == 1)
			{
				return currentView;
			}

			// The views cycle: with three views, index 0 gives views[1] and index 2 wraps to
			// views[0]; a current view not in the list (index -1) gives views[0].
			int index = views.IndexOf(currentView);
			if (index < views.Count - 1)
			{
				return views[index + 1];
			}

			return views[0];
		}

		private void TriggerUpdate()
		{
			var _ = UpdateViewsAsync();
		}

		protected Task UpdateViewsAsync()
		{
			if (isUpdatePending)
			{
				// Returns null instead of a task when an update is already queued.
				return null;
			}
			isUpdatePending = true;
			var task = Task.Run(new Action(UpdateViews));
			task.ConfigureAwait(false);
			return task;
		}

		protected virtual bool ShouldReload()
		{ 
			var webservice = Webservice;

			if (webservice != null)
			{
				// A true flag on the webservice always forces a reload.
				if (webservice.V)
				{
					return true;
				}
			}

			if (webservice != null)
			{
				TimeSpan? cacheTtl = webservice.V;
				if (cacheTtl != null)
				{
                    TimeSpan? cacheTtl2 = webservice.V;
                    // Time-to-live values of five seconds or less are ignored; with 60 seconds and
                    // a last load 90 seconds ago, this returns true.
                    if (cacheTtl2.Value.TotalSeconds > 5)
                    {
                        var ttlInterval = (DateTime.Now - YTN.DTN.G.Z(webservice));
                        if (ttlInterval.TotalSeconds > webservice.V.Value.TotalSeconds)
                        {
                            return true;
                        }
                    }
				}
			}

			// When LMN.G returns false for a predicate that compares the webservice setting
			// case-insensitively, and a parameter is bound, a reload is requested unless a
			// live-view session is running.
			if (LMN.G(ApplicationItem, item => string.Equals(this[XVA.G(154681)], item[XVA.G(154681)], StringComparison.OrdinalIgnoreCase)) == false &&
					webservice != null &&
					webservice.V.Any(parameter => parameter.IsParameterBound))
			{
				return YTN.InLiveviewSession == false;
			}
			return false;
		}

		internal override void HandleDataTaskFailed()
		{
			base.HandleDataTaskFailed();
		}

		private void OnLoadError(object error)
		{
			var exception = error as Exception;
			if (exception != null)
			{
				var _ = LLN.O(exception);
			}
			// The views are refreshed after an error whether or not the error is an Exception.
			UpdateViewsAsync();
		}

		private void OnSearchTextChanged(string text)
		{
			var _ = UpdateViewsAsync();
		}

		protected override void SetDataSource(ICollection<Pelvedor.CMSListContent> items)
		{
			// The base runs first so UpdateViews sees the new items.
			base.SetDataSource(items);
			var _ = UpdateViewsAsync();
		}

		protected void SwitchToNextView()
		{
			var newItem = GetNextView();
			if (newItem != null)
			{
				var oldItem = currentView;
				currentView = newItem;
				DisplayCurrentView(oldItem);
				// The button then shows the icon of the view after the new one: with [List, Map,
				// Graph] and Map current, Graph is shown and the button shows List.
				var nextItem = GetNextView();
				if (nextItem != null)
				{
					UpdateViewSwitchButton(true, nextItem.AM);
				}
			}
		}

		private void UpdateViewSwitchButtonState()
		{
			// With fewer than two views the button is hidden.
			var canSwitch = views.Count > 1;

			if (canSwitch)
			{
				var nextItem = GetNextView();
				if (nextItem.G() == false)
				{
					UpdateViewSwitchButton(true, nextItem.AM);
					return;
				}
			}
			UpdateViewSwitchButton(false, AI.DataListView.List);
		}

		protected string BuildMailBody()
		{
			// Each regex match is replaced by the favorites rendered through its template, then a
			// fixed token is removed from the result.
			var result = Regex.Replace(this[XVA.G(155633)] ?? string.Empty, XVA.G(155650), FormatFavorites);

			result = result ?? string.Empty;
			result = result.Replace(XVA.G(97467), "");
			return result;
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			foreach (var item in views)
			{
				item.ApplyTheme();
			}
		}

		public bool XV
		{
			get
			{
				if (views != null)
				{
					// True only when some view reports XV and the application item has children to
					// navigate to.
					if (views.Any(view => view is KMF && (view as KMF).XV))
					{
						return ApplicationItem.Children.Count > 0;
					}
				}
				return false;
			}
		}

		public bool DV
		{
			get
			{
				return isDualView;
			}
			set
			{
				isDualView = value;
				// The value is forwarded to every KMF view that exists when it is set.
				foreach (var item in views)
				{
					if (item is KMF)
					{
						(item as KMF).DV = value;
					}
				}
			}
		}

		internal override Scope CreateScriptScope()
		{
			// SetupFilters may create the filter controls here, before InitializeViews; its early
			// return keeps them from being created again later.
			if (SetupFilters())
			{
				return new HAN(base.CreateScriptScope(), this.filterControl);
			}
			return base.CreateScriptScope(); 
		}
		#region Scriptengine bindings

		[DEF("Filter", false)]
		internal static string GetScriptFilter(RBF item)
		{
			// ZCN.G gets the item before the setting is read; the setter below follows the same
			// pattern.
			ZCN.G(XVA.G(135480), item);
			return item[XVA.G(155957)];
		}

		[DEF("Filter", true)]
		internal static void SetScriptFilter(RBF item, string value)
		{
			ZCN.G(XVA.G(135480), item);
			item[XVA.G(155957)] = value;
		}

		[CEF("DataList")]
		[DEF("DataList", false)]
		internal static NGN GetScriptDataList(RBF item)
		{
			ZCN.G(XVA.G(135480), item);

			var dataListView = DLExtensions.N(item);

			if (dataListView != null)
			{
				var dataList = dataListView.LZ();
				if (dataList != null)
				{
					var table = dataListView.JP;
					if (table != null)
					{
						// All groups are flattened into one list, which IQN.G converts together
						// with the view's table; the result is null when the view, its groups or
						// its table is missing.
						var resultingList = dataList.SelectMany(group => group.ToList()).ToList();
						return IQN.G(table, resultingList);
					}
				}
			}

			return null;
		}
		#endregion

		internal override void UpdateSelectedItem(object item)
		{
			// Only dual-view mode forwards a CMSListContent selection to every JFA view.
			if (DV)
			{
				if (item is Pelvedor.CMSListContent)
				{
					foreach (var view in views)
					{
						if (view is JFA)
						{
							(view as JFA).G(item as Pelvedor.CMSListContent);
						}
					}
				}
			}
		}

		private void CreateFieldSearchBar()
		{
			try
			{
				// Nothing is built when this.G() is true.
				if (this.G())
				{
					return;
				}
				UpdateViewSwitchButtonState();
				var fieldSearchBar = new CX(((IP)this).Context, ApplicationItem.V);
				fieldSearchBar.JP += OnSearchItemSelected;
				fieldSearchBar.HO += OnSearchTextChanged;
				var searchFields = (this.SearchFields ?? string.Empty).Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
				var lookupFields = (this.SearchLookupFields ?? string.Empty).Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
				// The bar builds the search filter from the data list's JP value and both field
				// lists, and each text change triggers UpdateViewsAsync.
				dataList.SearchFilter = fieldSearchBar.JP(dataList.JP, searchFields, lookupFields);
				AttachSearchBar(fieldSearchBar);
			}
			catch (Exception ex)
			{
				// Failures are only reported through Debug, and the fragment then has no search
				// bar.
				AndroidExtensions.Debug(ex, null, true, false);
			}
		}

		private void OnSearchItemSelected(RBF item)
		{
			HM.G(item, new Action<IP>(JP));
		}

		private void SetTemplateName(string value)
		{
			// Used as the callback XMN.G receives in InitializeViews.
			this[XVA.G(85963)] = value;
		}

		private void OnDataSourceReady(object sender, EventArgs e)
		{
			reloadAllowed = true;
		}

		private void ReloadAndWait()
		{
			var loaded = new ManualResetEvent(false);
			SUN onDataChanged = null;
			SQN onLoadFailed = null;
			// Each handler unsubscribes itself, so success or failure releases the wait exactly
			// once.
			onDataChanged = () =>
			{
				CV.WZ -= onDataChanged;
				loaded.Set();
			};
			onLoadFailed = error =>
			{
				CV.RZ -= onLoadFailed;
				loaded.Set();
			};
			// Handlers are attached before CV.HO(true), so a completion raised during the call is
			// not missed.
			CV.WZ += onDataChanged;
			CV.RZ += onLoadFailed;
			CV.HO(true);
			// Waits at most 30 seconds and then returns whether or not loading finished.
			loaded.WaitOne(TimeSpan.FromSeconds(30));
		}

		private void UpdateViews()
		{
			try
			{
				// Cleared first so a request arriving during this run queues another update.
				isUpdatePending = false;
				bool isFirstLoad = false;
				if (!hasLoaded)
				{
					hasLoaded = true;
					isFirstLoad = true;
				}
				var groups = CV.LZ();
				if (isFirstLoad)
				{
					if (!CV.ShowOnlyFavorites)
					{
						// On first load, when not in favorites-only mode, with SkipSingleItem set
						// and navigable children, exactly one item navigates straight into it and
						// skips the view update.
						if (SkipSingleItem)
						{
							if (ApplicationItem.Children.Where(child => !child.IsClientOnly).Count() > 0)
							{
								if (groups != null)
								{
									var items = groups.SelectMany(group => group.ToList()).ToList();
									if (items.Count == 1)
									{
										RaiseItemNavigating(items.First());
										return;
									}
								}
								else
								{
									// When no groups exist yet, hasLoaded is reset so the
									// single-item check runs again on the next update.
									hasLoaded = false;
								}
							}
						}
					}
				}
				var activeView = currentView;
				if (activeView != null)
				{
					// The visible view is updated before the hidden ones.
					currentView.JP(groups);
				}
				foreach (var view in views)
				{
					if (view != activeView)
					{
						view.JP(groups);
					}
				}
				// Search setup is retried after each update; HasSearchBar stops it once a bar
				// exists.
				HM.N(new Action(SetupSearch), this);
			}
			catch (Exception ex)
			{
				var _ = LLN.N(ex);
			}
		}

		private string FormatFavorites(Match match)
		{
			if (CV == null || CV.JP == null)
			{
				// Returns nothing when there is no data list or no content yet.
				return string.Empty;
			}
			var template = new SSN(match.Groups[XVA.G(87066)].Value);
			var builder = new StringBuilder();
			// The match's template group is rendered once per favorite item, and the results are
			// joined with no separator.
			foreach (var item in CV.JP.Where(content => content.IsFavorite))
			{
				builder.Append(template.O(item));
			}
			return builder.ToString();
		}
	}
}
