/*
 * Shows grouped list content as a grid fragment, with section headers, an optional letter index
 * scroller, pull to refresh, an optional header view or slider above the rows, and a message when
 * there is nothing to show. Events from the data container, attached in Subscribe, update the
 * refresh layout and the empty message. ShowData and IRW hand the active groups to BindData, which
 * posts its work through HM.QE and there builds or reuses one XF adapter per group inside a single
 * LQV adapter for the grid. CreateItemView and BindItemView build and color each row, and binding
 * the row at the LQV's Y position queues LoadMore on the thread pool to fetch the next page.
 * OnCreateView must run before binding, because it creates gridView, emptyView and refreshLayout,
 * and OnDestroyView releases them again.
 */
namespace A
{
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Support.V4.App;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.Components.Views;
	using Com.NineOldAndroids.Animations;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	
	internal sealed class EGW : VFW, IFE, CCE
	{
		/// <summary>
		/// The groups last handed to BindData; OnDestroyView sets this back to null.
		/// </summary>
		private IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> groupedContent;

		/// <summary>
		/// Every holder that CreateItemView creates is appended here.
		/// </summary>
		private List<MN> viewHolders;
		private TextView emptyView;
		protected AdvancedGridView gridView;
		private IndexScroller indexScroller;
		/// <summary>
		/// Lets only one IRW load run at a time; a second caller waits up to one second and then
		/// gives up.
		/// </summary>
		private Mutex loadMutex;
		private LQV sectionAdapter;
		private QYW subscribedContainer;
		private AZE headerControl;
		private AZE footerControl;
		private View headerView;
		private BOW refreshLayout;
		private View topImage;
		/// <summary>
		/// These three colors are worked out on first use in BindItemView and kept; default(Color)
		/// means not yet computed.
		/// </summary>
		private Color altRowColor;
		private Color rowColor;
		private Color highlightColor;
		/// <summary>
		/// Set before LoadMore is queued, so that rows bound while a page is pending do not queue
		/// another load.
		/// </summary>
		private bool isLoadingMore;
		private UEV<Pelvedor.CMSListContent> slider;
		private VZE sliderCellLayout;

		/// <summary>
		/// One vertical container holding a single label bound to the field named by {0};
		/// BuildDefaultTemplate formats the same markup.
		/// </summary>
		internal const string DefaultCellTemplate = "<container direction=\"vertical\">" +
		                            "   <label data-field=\"{0}\" margin=\"5\" height=\"wrap_content\" min-height=\"44\" width=\"fill_parent\"></label>" +
		                            "</container>";

		private string cellTemplate;
		private string generatedCellTemplate;
		private string noResultsMessage;
		private bool dkwValue;
		private IControlDataBinding binding;
		private Object currentValue;
		private bool indexerEnabled;
		private Action<CMSListContent> deleteItemDelegate;
		private Func<CMSListContent, bool> canDeleteItemDelegate;
		private bool supportsTheme;
		private VZE layoutDefinition;
		private HashSet<int> boundPositions=new HashSet<int>();
		/// <summary>
		/// -1 means not yet computed; the ColumnCount getter fills it in.
		/// </summary>
		private int columnCount=-1;
		private HHE embeddedListFilter;
		private string templatePropertyName;
		private float padding;

		/// <summary>
		/// Creates the load mutex and the holder list that the rest of the class uses.
		/// </summary>
		public EGW() {
			loadMutex = new Mutex();
			viewHolders = new List<MN>();
		}

		internal EGW(QYW I, Style W) : base(I, W) {
			loadMutex = new Mutex();
			viewHolders = new List<MN>();
		}
		/// <summary>
		/// Header and footer are set through their properties, so the HeaderControl setter also
		/// stores the header's visual root in headerView.
		/// </summary>
		internal EGW(QYW I, AZE W, AZE V) : base(0, I) {
			boundPositions = new HashSet<int>();
			columnCount = -1;
			loadMutex = new Mutex();
			viewHolders = new List<MN>();
			HeaderControl = W;
			FooterControl = V;
		}

		/// <summary>
		/// This is the JNI handle constructor that the Android runtime uses to wrap an existing
		/// Java object.
		/// </summary>
		public EGW(IntPtr I, JniHandleOwnership W) : base(I, W) {
		}

		public View TopImage { get => topImage; set => topImage = value; }

        /// <summary>
        /// Picks the view shown above the rows in this order: an existing slider; if
        /// EmbeddedListSwipe is off, headerView and then TopImage; otherwise a slider made by
        /// GetSlider. The setter only stores headerView, so an existing slider still takes
        /// priority.
        /// </summary>
        public View TDW {
			get => slider ?? (!EmbeddedListSwipe ? headerView ?? TopImage : GetSlider());
			set => headerView = value;
		}

		internal AZE HeaderControl {
			get => headerControl;
			set {
				headerControl = value;
				// Keeps headerView in step with the control, so that TDW returns the control's
				// root.
				if (value != null) headerView = value.VisualRoot;
			}
		}

		internal AZE FooterControl {
			get => footerControl;
			set => footerControl = value;
		}

		internal override QYW DataContainer => base.DataContainer;

		/// <summary>
		/// Inflates the list layout, wires the click handlers and the footer, adds the index
		/// scroller when enabled, and returns the layout of the BOW wrapper instead of the inflated
		/// view.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var linearLayout = inflater.Inflate(Resource.Layout.datalistview, container, false);
			gridView = linearLayout.FindViewById<AdvancedGridView>(Resource.Id.datalist_gridview);
			emptyView = linearLayout.FindViewById<TextView>(Android.Resource.Id.Empty);
			InitEmptyView();
			UpdateEmptyText();
			gridView.ItemClick += OnItemClick;
			// The long-click handler is attached only if DeleteItemDelegate is already set when
			// the view is created.
			if (DeleteItemDelegate != null)
				gridView.ItemLongClick += OnItemLongClick;
			var parentLayout=linearLayout.FindViewById<LinearLayout>(Resource.Id.list_fragment_parent);
			if (!parentLayout.aje() && footerControl != null)
				parentLayout.AddView(footerControl.VisualRoot.RemoveFromParent(), new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			if (IsIndexerEnabled) {
				indexScroller = new IndexScroller (container.Context, gridView);
				gridView.GetParent ().AddView (indexScroller);
			}
			refreshLayout = new BOW (linearLayout, gridView, PullToRefreshHandler, DataContainer.ApplicationItem.Style);
			ApplyTheme();
			return refreshLayout.Layout;
		}

		/// <summary>
		/// Subscribes before the base call and shows data after it; YYE undoes these steps in
		/// reverse order.
		/// </summary>
		public override void GYE() {
			Subscribe();
			base.GYE();
			ShowData();
			slider?.QE ();
		}

		public override void YYE() {
			Unsubscribe();
			slider?.RE ();
			base.YYE();
		}


		private void OnItemLongClick(object I, AdapterView.ItemLongClickEventArgs W) {
			try {
				// The item is taken from the view holder of the pressed row, so header rows and
				// section headers, which carry no holder, are ignored.
				var holder = W.View?.Tag as MN;
				var CMSListContent = holder?.DataObject as CMSListContent;
				if (CMSListContent != null) {
					// Nothing is deleted unless CanDeleteItemDelegate exists and returns true for
					// the item.
					if (CanDeleteItemDelegate != null) {
						if (CanDeleteItemDelegate (CMSListContent))
							DeleteItemDelegate (CMSListContent);
					}
				}

			} catch (Exception e) {
				// Any exception raised by the delegates is caught here and does not reach the
				// grid.
				e.Debug();
			}

		}

		public override void OnAttach(Activity activity) {
			base.OnAttach(activity);
			// Subscribe returns early when it is already attached to the same container, so
			// calling it here and again in GYE attaches the handlers only once.
			Subscribe();
		}

		public override void OnDetach() {
			Unsubscribe();
			base.OnDetach();
		}

		/// <summary>
		/// Detaches the adapter's header view from its parent and destroys the slider, so that the
		/// next GetSlider call builds a new one.
		/// </summary>
		private void ReleaseHeader() {
			if (sectionAdapter != null) {
				if (sectionAdapter.Header != null) {
					var nv = sectionAdapter.Header.RemoveFromParent ();
					sectionAdapter.Header = null;
				}
			}
			if (slider != null) {
				slider.Destroy ();
				slider = null;
			}
		}

		public override void OnDestroyView () {
			// Unsubscribing comes first, so container events are no longer handled while the views
			// below are released.
			Unsubscribe();
			ReleaseHeader();
			groupedContent = null;
			if (indexScroller != null) {
				indexScroller.O ();
				indexScroller = null;
			}
			if (refreshLayout != null) {
				refreshLayout.Z ();
				refreshLayout = null;
			}
			if (sectionAdapter != null) {
				sectionAdapter.Dispose ();
				sectionAdapter = null;
			}
			if (!gridView.V()) {
				gridView.ItemClick -= OnItemClick;
				gridView.O ();
				gridView = null;
			}
			emptyView = null;
			base.OnDestroyView ();
		}

		/// <summary>
		/// The data counts as empty when it is null, has no groups, or has a single group with no
		/// items. While a BXW container reports IsUpdating, neither the empty view nor the binding
		/// runs.
		/// </summary>
		private void ShowData() {
			var container = DataContainer as BXW;
			var ap = ActiveData;
			if (ap == null || ap.Count() == 0 || (ap.Count() == 1 && ap.First().Count() == 0)) {
				if (container == null || !container.IsUpdating)
					ShowEmptyView ();
				return;
			}
			BindData (ap);
			return;
		}

		/// <summary>
		/// Wraps the view in RA if needed and attaches an MN holder built from LayoutDefinition, or
		/// from CellTemplate when there is none. BindItemView and both click handlers read this
		/// holder back from the view's Tag.
		/// </summary>
		private void CreateItemView(ref View I) {
			var itemView = I as RA;
			if (itemView == null) 
				I = itemView = RA.D(I);
			var applicationItem = GQW() ? DataContainer.ApplicationItem : ILE.RE;
			var holder = new MN(itemView, applicationItem.NK);
			if (LayoutDefinition != null)
				holder.TDW(LayoutDefinition);
			else
				holder.TDW(CellTemplate);
			itemView.Tag = holder;
			viewHolders.Add(holder);
			holder.ApplyTheme();
		}

		private void BindItemView(int I, View W, CMSListContent V) {
			var itemView = W as RA;
			if (!(W is RA))
				W = itemView = RA.D(W);
			var holder = itemView.Tag as MN;
			if (holder == null) {
				var message = MV.X ("contentViewHolder is null creating new one", Array.Empty<object>());
				return;
			}
			if (holder.View.aje ()) {
				return;
			}
			// Rows alternate in blocks of ColumnCount positions. With 3 columns, positions 0-2
			// give 0-2 modulo 6, which is below 3, so they are even; positions 3-5 use the
			// alternate color; positions 6-8 are even again. Each grid row is therefore colored as
			// a whole.
			bool isEvenBlock = I % (ColumnCount * 2) < ColumnCount;
			if (highlightColor == default(Color))
			{
				// Uses the stored alternate-background color when RIW has it; otherwise FX.I
				// derives a color from the body color with 0.35.
				highlightColor = this.RIW.T ("ColorConverter.LAST_ALT_BACKGROUND_COLORNAME", true) ? RIW.O ["ColorConverter.LAST_ALT_BACKGROUND_COLORNAME"] : FX.I (this.RIW.BodyColor, .35f);
			}
			if (isEvenBlock) {
				if (rowColor == default(Color))
				{
					rowColor = RIW.O ["Default.bodyColor", "ColorConverter.ALT_BACKGROUND_COLORNAME"];
				}
			}
			if (!isEvenBlock) {
				if (altRowColor == default(Color))
				{
					altRowColor = RIW.O ["ColorConverter.ALT_BACKGROUND_COLORNAME"];
				}
			}
			holder.View.SetBackgroundDrawable (isEvenBlock ? CreateRowBackground (rowColor, highlightColor) : CreateRowBackground (altRowColor, highlightColor));
			holder.DataObject = V;
			OnItemBound(W, I);
			// Position 0 never triggers paging; any other position equal to the adapter's Y does.
			if (I != 0 && this.sectionAdapter != null) {
				if (this.sectionAdapter.Y == I)
					LoadMoreIfNeeded();
			}
		}

		private void LoadMoreIfNeeded() {
			// Only TLE containers can load more pages.
			if (this.V() || gridView.aje() || isLoadingMore || DataContainer == null || !(DataContainer is TLE)) {
				return;
			}
			isLoadingMore = true;
			ThreadPool.QueueUserWorkItem(LoadMore);
		}

		/// <summary>
		/// A StateListDrawable uses the first entry whose states match, so focused or pressed rows
		/// get the highlight color and all other rows get the normal color.
		/// </summary>
		private Drawable CreateRowBackground (Color I, Color W) {
			var normal = new ColorDrawable (I);
			var highlighted = new ColorDrawable (W);
			StateListDrawable states = new StateListDrawable ();
			states.AddState (new int[]{ Android.Resource.Attribute.StateFocused }, highlighted);
			states.AddState (new int[]{ Android.Resource.Attribute.StatePressed }, highlighted);
			states.AddState (new int[]{ -Android.Resource.Attribute.StatePressed, -Android.Resource.Attribute.StateFocused }, normal);
			return states;
		}

		private void OnItemBound(View I, int W) {
		}

		private void OnItemClick(object I, AdapterView.ItemClickEventArgs W) {
			// Section headers and header views carry no MN holder, so clicks on them do not raise
			// ItemSelected.
			var holder = W.View.Tag as MN;
			if (holder == null) {
				var message = MV.C ("listItemClicked", Array.Empty<object>());
				return;
			}
			ItemSelected?.Invoke (holder.DataObject);
		}

		private void InitEmptyView() {
			emptyView.NotDestroyed (StyleEmptyView);
		}

		protected void ShowEmptyView() {
			HM.RE(false);
			// The call with 400 runs only when the view goes from hidden to visible, so repeated
			// calls do not repeat it.
			emptyView.NotDestroyed(tv => { if (tv.Visibility != ViewStates.Visible) { tv.Visibility = ViewStates.Visible; tv.V (400, null); } });
		}

		protected void HideEmptyView() {
			HM.RE(false);
			var state = emptyView.NotDestroyed(tv => tv.Visibility = ViewStates.Gone);
		}

		private void SetEmptyText(string I) {
			if (this.V()) return;
			// The text change is handed to HM.RE and applied only while emptyView still passes the
			// NotDestroyed check.
			HM.RE(() => emptyView.NotDestroyed(tv => tv.ajh(I, true)));
		}

		/// <summary>
		/// Moves the four container handlers to the current DataContainer, detaching them from any
		/// earlier container first.
		/// </summary>
		protected void Subscribe() {
			if (subscribedContainer == DataContainer) {
				return;
			}

			Unsubscribe();
			if (DataContainer != null) {
				var container = DataContainer;
				subscribedContainer = container;
				container.JVE += OnRefreshStarted;
				container.KVE += OnLoadStarted;
				container.WVE += OnDataLoaded;
				container.VVE += OnDataChanged;
			}
		}

		protected void Unsubscribe() {
			if (subscribedContainer == null) {
				return;
			}

			var container = subscribedContainer;
			// The field is cleared before the handlers are removed, so a nested call returns at
			// the null check.
			subscribedContainer = null;
			container.JVE -= OnRefreshStarted;
			container.KVE -= OnLoadStarted;
			container.WVE -= OnDataLoaded;
			container.VVE -= OnDataChanged;
		}

		/// <summary>
		/// LQV calls this to build each section header, which is wrapped in RA and then themed.
		/// </summary>
		private View CreateSectionHeader(View I) {
			RCE.I("iview", I);
			var header = I as RA;
			if (!(I is RA))
				I = header = RA.D(I);
			ApplyHeaderTheme(header);
			return header;
		}

		protected void ApplyHeaderTheme(RA I) {
			RCE.I("iview", I);
			// SupportsTheme is set to true by HIW.
			if (SupportsTheme) {
				I.D<View>(Resource.Id.headerbar).SetBackgroundColor(RIW.TitleColor);
				I.D<LinearLayout>(Resource.Id.list_datarow_headeransicht).SetBackgroundColor(RIW.O["Liste.Thema.AbgehobenerBereich.HintergrundFarbe"]);
				var headerText = I.D<TextView>(Resource.Id.headertext);
				headerText.SetTextColor(RIW.TitleColor);
				headerText.SetTextSize(ComplexUnitType.Dip, 14f);
			}
		}
      /// <summary>
      /// Builds the slider once. Its height comes from a cell control bound to the first item and
      /// measured at the grid width minus its horizontal padding; for example, a width of 1080 with
      /// 16 padding on each side is measured at 1048. The interval read from RIW has 8000 as its
      /// fallback.
      /// </summary>
      protected UEV<Pelvedor.CMSListContent> GetSlider() {
			if (slider.aje()) {
				if (this.V())
					return null;
				slider = new UEV<CMSListContent> (this);
				slider.TimerInterval = RIW.H ("Default.slideShowInterval", 8000);
				slider.W = CreateSliderItem;
				slider.V = ItemSelected;
				var cellControl = FD.Z(AZE.IE(CustomCellViewDefId), base.Activity, null, this.RIW, this);
				if (ActiveData != null)
					cellControl.Y(ActiveData.FirstOrDefault(), true);
				int height = cellControl.VisualRoot.MeasureHeight(gridView.MeasuredWidth - gridView.PaddingLeft - gridView.PaddingRight);
				slider.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, height);
			}

			// A slider requested while the fragment is hidden gets RE called before it is
			// returned.
			if (!IsShown) {
				slider.RE ();
			}
			return slider;
		}
		/// <summary>
		/// Returns the first character in upper case when it is a letter or digit: "apple" gives
		/// "A" and "9lives" gives "9", while "#x" gives Defaults.HASH. Null or empty input is first
		/// replaced by Defaults.HASH.
		/// </summary>
		internal static string GetIndexLetter(string I){
			if (string.IsNullOrEmpty (I))
				I = Defaults.HASH;
			return Char.IsLetterOrDigit (I[0])?I[0].ToString().ToUpperInvariant():Defaults.HASH;
		}
		private View CreateSliderItem(int I, CMSListContent W) {
			// The layout definition is looked up once and kept; a new cell control is built for
			// each slide.
			if (sliderCellLayout == null)
				sliderCellLayout = AZE.IE(CustomCellViewDefId);
			var cellControl = FD.Z (sliderCellLayout, base.Activity, null, this.RIW, this);
			cellControl.Y (W, false);
			return cellControl.VisualRoot;
		}

		/// <summary>
		/// The same state checks run again inside the posted action, because the fragment can be
		/// hidden or its view destroyed before that action runs. The function is async void, so
		/// callers return at the first await.
		/// </summary>
		private async void BindData(IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> I) {
			RCE.I("groupedContentList", I);
			if (this.V() || base.Activity == null || !IsShown)
				return;
			try {
				await HM.QE(()=>{
					if (this.V() || base.Activity == null || gridView.aje() || !IsShown)
						return;
					refreshLayout.bk_ = false;
					refreshLayout.D = DataContainer.CanRefresh && PullToRefreshHandler != null;
					groupedContent = I;
					var adapter = sectionAdapter;
					gridView.SetNumColumns(ColumnCount);
					if (I.Count() == 0 || (I.Count() == 1 && I.First().Count() == 0))
						ShowEmptyView();
					else
						HideEmptyView();
					if (adapter == null)
						adapter = new LQV (base.Activity, Resource.Layout.datalist_row_headeritem, CreateSectionHeader, Resource.Id.headertext, 1);
					adapter.cu_ = ColumnCount;
					adapter.X = gridView;
					// Section headers are shown only when there is more than one group.
					adapter.DisplaySectionHeaders=(I.Count() > 1);
					AttachHeader(adapter);
					AttachFooter(adapter);
					var sectionKeys = new List<string>();
					var sectionAdapters = new Dictionary<string, IAdapter>();
					int footCount=0;
					// Section adapters are reused by their GTE.I key, with only their items
					// replaced; footCount adds up the items across all groups.
					foreach (var group in I.ToList()) {
						var simpleKey = GTE.I(group.Key, "");
						sectionKeys.Add(simpleKey);
						var sectionedListAdapter = adapter.X(simpleKey) as XF<Pelvedor.CMSListContent>;
						if (sectionedListAdapter != null) {
							sectionedListAdapter.H =group.ToList();
						} else {
							sectionedListAdapter = new XF<CMSListContent> (base.Activity, Resource.Layout.datalist_listitem, group.ToList(), BindItemView, CreateItemView);
						}
						sectionAdapters [simpleKey]=sectionedListAdapter;
						footCount += group.Count();
					}
					if (adapter.X != null) {
						// Any section whose key is not in this batch is removed before the
						// sections are added again in group order.
						foreach (String staleKey in adapter.X.Where(l => !sectionKeys.Contains(l)).ToList()) {
							adapter.X(staleKey, true);
						}
						adapter.X(false);
					}
					foreach (var lr in sectionKeys)
						adapter.X(lr, sectionAdapters[lr], 0);
					var lArraySize = AX.I(adapter.X, l => l.Count);
					if (IsIndexerEnabled && lArraySize>1) {
						// The scroller is hidden when it is disabled or lArraySize is 1 or less.
						// It is also hidden when lArraySize is below 8 and there are fewer than 16
						// items. For example, lArraySize 5 with 20 items shows it, 5 with 10 items
						// hides it, and 10 with 10 items shows it.
						if (lArraySize < 8 && footCount < 16) {
							indexScroller.NotDestroyed(ci => ci.Visibility = ViewStates.Gone);
						} else {
							if (!indexScroller.aje())
							{
								indexScroller.Visibility = ViewStates.Visible;
								indexScroller.Show();
							}
							// The keys become distinct index letters; for example, "Apple",
							// "Avocado" and "Banana" become "A" and "B".
							adapter.X = adapter.X.Select(GetIndexLetter).Distinct().ToArray();
						}
					} else 
							indexScroller.NotDestroyed(ci => ci.Visibility = ViewStates.Gone);
					adapter?.NotifyDataSetChanged ();
					sectionAdapter = adapter;
					// The adapter is assigned only when it differs from the one the grid already
					// has.
					if (gridView.Adapter != adapter)
						gridView.Adapter = adapter;
					if (IsIndexerEnabled && indexScroller != null)
						if (indexScroller.Visibility == ViewStates.Visible)
							indexScroller.SetAdapter(adapter);
					if (A.ZZ.Y)
						(TopImage as GEV).NotDestroyed(image => image.TDW = gridView);
					if (slider != null){
						var list=EmbeddedListItems;
						// The slider gets the current EmbeddedListItems, and its visibility
						// follows whether that list has any items.
						slider.KE (list, this);
						var s = AndroidExtensions.V(slider, list.Count>0, true);
					}
				}).ConfigureAwait(false);
			} catch (ThreadAbortException) {
			} catch (Exception e) {
				var log = MV.X ("Binding the list failed: {0}", new object[] { e.ToString() });
			}
		}

		private void AttachHeader(LQV I) {
			// Reading TDW can create the slider; the header is replaced only when a view exists.
			var v = TDW;
			if (v != null)
				I.Header = v;
		}

		private void AttachFooter(LQV I) {
		}

		private void ShowMessage(string I) {
			HM.RE(() => { NoResultsText = I; ShowEmptyView ();});
		}

		/// <summary>
		/// D is cleared when a load or refresh starts; OnDataChanged and OnDataLoaded set it back
		/// to true.
		/// </summary>
		private void OnLoadStarted() {
			if (refreshLayout != null)
				refreshLayout.D = false;
			HM.RE (HideEmptyView);
		}

		private void OnRefreshStarted() {
			if (refreshLayout != null)
				refreshLayout.D = false;
			HM.RE (HideEmptyView);
		}

		private void OnDataChanged(object I) {
			if (refreshLayout !=null) {
				refreshLayout.D = true;
				refreshLayout.bk_ = false;
			}
			HM.RE (RefreshEmptyState);
		}

		/// <summary>
		/// hasItems is read on the event's thread, and only the view change is posted. The empty
		/// view is shown only when neither the container's TDW nor the section adapter has items.
		/// </summary>
		private void OnDataLoaded() {
			var hasItems =  false; 
			if (refreshLayout !=null) {
				refreshLayout.D = true;
				refreshLayout.bk_ = false;
			}
			if (DataContainer != null)
				hasItems = DataContainer.TDW.Any();
			HM.RE (() => {
					if (hasItems || (sectionAdapter != null && sectionAdapter.Count > 0))
						HideEmptyView ();
					else 
						ShowEmptyView ();
				});
		}

		protected override void YQW() {
		}

		protected override void IRW() {
			// Mutex is thread-affine, so both release calls run on the thread that acquired it.
			// Because BindData is async void, the mutex is released once BindData reaches its
			// first await, which can be before the posted binding has run.
			if (!loadMutex.WaitOne(TimeSpan.FromSeconds(1))) {
				var message = MV.G ("DataListContainerFragment.Load already in progress", Array.Empty<object>());
				return;
			}
			var cap = ActiveData;
			if (cap == null) {
				loadMutex.ReleaseMutex();
				return;
			}
			DataContainer.HDW ();
			BindData (cap);
			loadMutex.ReleaseMutex();
		}

		internal override void ERW() {
		}

		/// <summary>
		/// A drawable that passes the V() check becomes the divider, unless the stored divider
		/// color has an alpha above 0, in which case that color is used. Otherwise the divider
		/// height is set to 0.
		/// </summary>
		private void SetDivider(Drawable I) {
			if (gridView.aje())
				return;
			if (!I.V()) {
				gridView.C = I;
				if (Color.GetAlphaComponent (this.RIW.O ["ColorConverter.DIVIDER_FARBE"].ToArgb ())>0)
					gridView.C = this.RIW.O ["ColorConverter.DIVIDER_FARBE"];
			} else
				gridView.DividerHeight = 0;
		}

		public override void ApplyTheme() {
			base.ApplyTheme();
			if (SupportsTheme) {
				if(!gridView.aje()) {
					// Dividers apply only to single-column grids. A divider image named in the
					// theme is loaded through MC.X and arrives in OnDividerLoaded; without a name,
					// the grey divider is used when the divider color has an alpha above 0.
					if (ColumnCount <= 1) {
						var DividerFileName = RIW.O ["Default.LinienFarbe"];
						if (!AX.V(DividerFileName)) {
							NT request = MC.X(gridView, DividerFileName, OnDividerLoaded, null, CacheMode.Persistent, new System.Drawing.Size());
						} else {
							if (Color.GetAlphaComponent (RIW.O ["ColorConverter.DIVIDER_FARBE"].ToArgb ())>0)
								SetDivider(HC.R (Resource.Drawable.item_divider_grey));
						}
					}
				}
			}
		}

		public IControlDataBinding Binding {
			get => binding;
			set => binding = value;
		}

		public Object Value {
			get => currentValue;
			set => currentValue = value;
		}

		internal int ColumnCount { 
			get {
				// Computed once from Density, with a minimum of 1. With zoom settings TOE.I and a
				// density of 2, PhoneColumns becomes 2, and the field and TabletColumns become 3.
				// The nested ColumnCount reads return the field that is already set, so the getter
				// does not recurse. When there is no application item the field stays at -1 and is
				// computed again on the next read.
				if (columnCount < 0) {
					var applicationItem = DataContainer?.ApplicationItem;
					if (applicationItem != null) {
						columnCount = Math.Max (applicationItem.Density.aen (), 1);
						if (applicationItem.ZoomOptions != null) {
							if (applicationItem.ZoomOptions.Settings == TOE.I) {
								applicationItem.ZoomOptions.PhoneColumns = ColumnCount;
								columnCount++;
								applicationItem.ZoomOptions.TabletColumns = ColumnCount;
							}
						}
					}
				}
				return columnCount;
			}
			set {
				if (columnCount != value)
					columnCount = value;
			}
		}

		internal bool IsIndexerEnabled {
			get => indexerEnabled;
			set => indexerEnabled = value;
		}

		internal string NoResultsText {
			get => noResultsMessage;
			// Setting the text pushes it to the empty view at once.
			set {
				noResultsMessage = value;
				UpdateEmptyText();
			}
		}

		public Action<CMSListContent> DeleteItemDelegate {
			get => deleteItemDelegate;
			set => deleteItemDelegate = value;
		}

		public Func<CMSListContent, bool> CanDeleteItemDelegate {
			get => canDeleteItemDelegate;
			set => canDeleteItemDelegate = value;
		}

		internal bool SupportsTheme {
			get => supportsTheme;
			set => supportsTheme = value;
		}

		internal VZE LayoutDefinition {
			get => layoutDefinition;
			set => layoutDefinition = value;
		}

		internal string CellTemplate {
			get {
				// While no template is stored, each read looks up the application item under
				// TemplatePropertyName and, on tablets, prefers a non-empty entry under that name
				// with Settings.TABLET appended. If the result is still blank, the template
				// generated by BuildDefaultTemplate is cached and returned.
				if (string.IsNullOrEmpty(cellTemplate)) {
					cellTemplate = DataContainer.ApplicationItem[TemplatePropertyName];
					if (ILE.IsTablet){
						var tabletTemplate = DataContainer.ApplicationItem[TemplatePropertyName+Settings.TABLET];
						if (!string.IsNullOrEmpty (tabletTemplate))
							cellTemplate = tabletTemplate;
					}
				}

				if (string.IsNullOrWhiteSpace (cellTemplate)){
					if (string.IsNullOrWhiteSpace (generatedCellTemplate)) {
						generatedCellTemplate = BuildDefaultTemplate();
					}
					if (!string.IsNullOrWhiteSpace (generatedCellTemplate))
						return generatedCellTemplate;
				}
				return cellTemplate;
				
			}
			set {
				if (cellTemplate != value) {
					cellTemplate = value;
				}
			}
		}

		/// <summary>
		/// Each of these three reads the application item only when GQW() is true, and otherwise
		/// returns null, false or 0. 5 is passed to JTE.W together with the height setting.
		/// </summary>
		internal string CustomCellViewDefId => GQW()?DataContainer.ApplicationItem["customCellViewDefId"]:null;
		internal bool EmbeddedListSwipe => GQW()?HW.H(DataContainer.ApplicationItem["embeddedListSwipe"]):false;
		internal int EmbeddedListHeight => GQW()?JTE.W(DataContainer.ApplicationItem["embeddedListHeight"], 5):0;
		internal HHE EmbeddedListFilter {
			get
			{
			// The filter is built from the "RAFD" setting and kept; when that setting is empty,
			// null is returned and the check repeats on the next read.
			if (embeddedListFilter == null) {
					if (GQW()) {
					var q = DataContainer.ApplicationItem["RAFD"];
					if (string.IsNullOrEmpty(q))
						return null;
					return embeddedListFilter = THE.W(DataContainer.TDW, q);
					}

			}
			return embeddedListFilter;
			}
		}

		/// <summary>
		/// Returns up to EmbeddedListHeight ungrouped items, first filtered by the filter's U when
		/// a filter exists. For example, with a height of 5 and 12 results of which 4 pass the
		/// filter, it returns 4 items.
		/// </summary>
		internal List<CMSListContent> EmbeddedListItems {
			get {
				if (DataContainer != null) {
					if (DataContainer.UnGroupedResult != null) {
						var q = EmbeddedListFilter;
						if (q == null)
							return DataContainer.UnGroupedResult.Take (EmbeddedListHeight).ToList ();
						return DataContainer.UnGroupedResult.Where (q.U).Take (EmbeddedListHeight).ToList ();
					}
				}
				return null;
			}
		}

		internal string TemplatePropertyName {
			get {
				return templatePropertyName;
			}

			set {
				templatePropertyName =value;
			}
		}

		internal float Padding {
			get {
				return padding;
			}

			set {
				padding = value;
			}
		}

		internal override Pelvedor.Environment.DataListView XQW => Pelvedor.Environment.DataListView.List;

		/// <summary>
		/// Flattens all active groups into one list, asks CQW for a field, and puts that field's
		/// name into the default label markup. It returns an empty string when TDW or CQW gives
		/// null.
		/// </summary>
		private string BuildDefaultTemplate() {
			var I = DataContainer.TDW;
			if (I == null) {
				return String.Empty;
			}

			List<CMSListContent> W = null;

			if (ActiveData != null) {
				W = ActiveData.SelectMany (group => group).ToList ();
			}

			var V = CQW (I, W);

			if (V != null) {
				return String.Format("<container direction=\"vertical\">" +
				                     "   <label data-field=\"{0}\" margin=\"5\" height=\"wrap_content\" min-height=\"44\" width=\"fill_parent\"></label>" +
				                     "</container>", V.Name);
			}

			return String.Empty;
		}
		protected override void HIW() {
			// Enables theming and sets the default empty message before the base call. The
			// OnContainerDataChanged handler is attached here, outside Subscribe, so Unsubscribe
			// does not detach it.
			SupportsTheme = true;
			noResultsMessage = AppConstants.EMPTY;
			if (DataContainer != null) {
				DataContainer.VVE += OnContainerDataChanged;
			}
			base.HIW();
		}

		private void OnContainerDataChanged(object I) {
			HM.RE(CheckEmptyState);
		}

		/// <summary>
		/// Returns true and shows the empty view when the groups are empty or form one empty group.
		/// Null input also returns true, but shows the view only when W is true. Otherwise it hides
		/// the view and returns false.
		/// </summary>
		internal bool UpdateEmptyState(IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> I, bool W=false) {
			var V = I;
			if (V == null) {
				if (W)
					ShowEmptyView();
				return true;
			}

			var J = V.ToList();
			if (J.Count == 0 || (J.Count == 1 && J[0].Count() == 0))
			{
				ShowEmptyView();
				return true;
			}
			else
			{
				HideEmptyView();
				return false;
			}
		}

		public bool RKW => true;
		public bool DKW {
			get => dkwValue;
			set => dkwValue = value;
		}

		private  void UpdateEmptyText() {
			SetEmptyText(NoResultsText);
		}

		/// <summary>
		/// Runs on a thread-pool thread and asks a TLE container for its next page through VKW, but
		/// only while WKW is true. After that it clears isLoadingMore.
		/// </summary>
		private void LoadMore(object I) {
			try {
				if (this.V() || gridView.aje() )
					return;
				isLoadingMore = true;
				if (DataContainer != null) {
					var pagedContainer = DataContainer as TLE;
					if (pagedContainer != null) {
						if (pagedContainer.WKW) {
							pagedContainer.VKW();
						}
					}
				}
				isLoadingMore = false;
			} catch (Exception ex) {
				MV.X (ex);
			}
		}

		private void StyleEmptyView(TextView I) {
			I.SetRoundedBackground (RIW.O ["ColorConverter.ALT_BACKGROUND_COLORNAME"], 14f);
			I.TextSize = 14;
			I.SetTextColor (RIW.BodyColor);
			// Moves the message down by half the header height. While the header has not been
			// measured yet, its height is 0, so the same computation is passed to TDW.V as a
			// callback instead.
			if (!TDW.aje ()) {
				if (TDW.Height > 0)
					I.J(TDW.Height / 2);
				else {
					TDW.V(() => I.J((TDW.Height / 2)), false);
				}
			}
		}

		/// <summary>
		/// The view is shown both when there is no adapter and when the adapter has no items.
		/// </summary>
		private void RefreshEmptyState() {
			if (sectionAdapter != null) {
				if (sectionAdapter.Count > 0) {
					HideEmptyView ();
					return;
				}
			}
			ShowEmptyView();
		}

		private void OnDividerLoaded(Drawable I) {
			SetDivider (I);
		}

		private void CheckEmptyState() {
			// Passing true means null data also shows the empty view.
			var isEmpty = UpdateEmptyState(ActiveData, true);
		}
	}
}
