/*
 * Shows grouped CMSListContent items in an AdvancedGridView as one section per group key, with an
 * optional header or slider above them, a footer, an index scroller, pull-to-refresh and an
 * empty-state label. OnCreateView builds the views. EVL attaches to the DataContainer's events and
 * calls RefreshContent, which either shows the empty label or hands the groups to BindGroups.
 * BindGroups runs ApplyGroups on the UI thread, which builds or reuses one GPK section adapter
 * holding a GU adapter per group. The container's start, finish and failure events switch the
 * pull-to-refresh flags and the empty label. UVL, OnDetach and OnDestroyView detach from the
 * container and release the views and adapters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Views;

namespace A
{
	internal sealed class THN : PUN, VEL, GEL
	{
		/// <summary>
		/// Groups last applied by ApplyGroups. OnItemLongClick reads its first group, and
		/// OnDestroyView sets it to null.
		/// </summary>
		private IEnumerable<IGrouping<string, CMSListContent>> groups;
		/// <summary>
		/// Every SR holder created by CreateItemView is appended here.
		/// </summary>
		private List<SR> viewHolders;
		private TextView emptyLabel;
		protected AdvancedGridView gridView;
		private IndexScroller indexScroller;
		/// <summary>
		/// Serializes VPN. A caller waits at most 1000 ms before giving up.
		/// </summary>
		private Mutex refreshMutex;
		/// <summary>
		/// Built once by ApplyGroups and reused on later refreshes, so per-section item adapters
		/// can be matched by key.
		/// </summary>
		private GPK sectionAdapter;
		/// <summary>
		/// Container whose four events are currently subscribed. AttachContainer compares it with
		/// DataContainer so that attaching the same container twice does nothing.
		/// </summary>
		private XVN attachedContainer;
		private BML headerBinding;
		private BML footerBinding;
		private View headerView;
		/// <summary>
		/// -1 means not yet computed. The Columns getter fills it in lazily from the application
		/// item.
		/// </summary>
		private int columns = -1;
		private GYN pullToRefresh;
		private View topImage;
		/// <summary>
		/// The three colors below are filled lazily in BindItemView. default(Color) (all ARGB bits
		/// zero) is treated as "not read yet", so a theme color of exactly that value is read again
		/// on every bind.
		/// </summary>
		private Color normalBackground;
		private Color alternateBackground;
		private Color pressedBackground;
		/// <summary>
		/// Set by RequestMoreItems before queueing LoadMoreItems, which clears it in its finally
		/// block. While it is set, further load requests are ignored.
		/// </summary>
		private bool isLoadingMore;
		private HLK<CMSListContent> slider;
		private QML sliderItemLayout;
		/// <summary>
		/// {0} is replaced with a field name. BuildDefaultTemplate formats the same markup literal.
		/// </summary>
		internal const string DefaultTemplateFormat = "<container direction=\"vertical\">   <label data-field=\"{0}\" margin=\"5\" height=\"wrap_content\" min-height=\"44\" width=\"fill_parent\"></label></container>";
		private string template;
		/// <summary>
		/// Cache for BuildDefaultTemplate's result. It is only used when no named template is
		/// found.
		/// </summary>
		private string generatedTemplate;
		private string emptyMessage;
		private HashSet<int> positions = new HashSet<int> ();
		private IControlDataBinding binding;
		private object boundValue;
		private bool isIndexerEnabled;
		private Action<CMSListContent> deleteItemDelegate;
		private Func<CMSListContent, bool> canDeleteItemDelegate;
		private bool supportsTheme;
		private QML layoutDefinition;
		/// <summary>
		/// Parsed CollectionRangeFilter, cached by RangeFilter once a non-empty filter string has
		/// been parsed.
		/// </summary>
		private XDL collectionRange;
		private string templatePropertyName;
		private float padding;

		public THN ()
		{
			this.refreshMutex = new Mutex ();
			this.viewHolders = new List<SR> ();
		}

		internal THN (XVN dataContainer, Style tkStyle) : 
			base (dataContainer, tkStyle)
		{
			this.refreshMutex = new Mutex ();
			this.viewHolders = new List<SR> ();
		}

		/// <summary>
		/// The headerTemplate setter also sets headerView to the binding's VisualRoot, so Header
		/// can return it.
		/// </summary>
		internal THN (XVN dataContainer, BML headerTemplate, BML footerTemplate) : 
			base (0, dataContainer)
		{
			this.positions = new HashSet<int> ();
			this.columns = -1;
			this.refreshMutex = new Mutex ();
			this.viewHolders = new List<SR> ();
			this.headerTemplate = headerTemplate;
			this.footerTemplate = footerTemplate;
		}

		/// <summary>
		/// Used by the Xamarin.Android runtime when it wraps an existing Java instance. No fields
		/// beyond the initializers are set here.
		/// </summary>
		public THN (IntPtr javaReference, JniHandleOwnership transfer) : 
			base (javaReference, transfer)
		{
		}

		public View TopImage {
			get {
				return this.topImage;
			}
			set {
				this.topImage = value;
			}
		}

		/// <summary>
		/// Priority is: an existing slider; otherwise a newly built slider when ShowSlider is true;
		/// otherwise headerView; otherwise TopImage. Reading this getter can therefore create the
		/// slider as a side effect.
		/// </summary>
		public View Header {
			get {
				View result = this.slider;
				if (result == null) {
					if (!ShowSlider) {

						result = this.headerView ?? TopImage;
					} else {

						result = this.CreateSlider ();
					}
				}

				return result;
			}
			set {
				this.headerView = value;
			}
		}

		/// <summary>
		/// A null value clears the binding but leaves any earlier headerView in place.
		/// </summary>
		internal BML headerTemplate {
			get {
				return this.headerBinding;
			}
			set {
				this.headerBinding = value;
				if (value != null) {
					this.headerView = value.VisualRoot;
				}
			}
		}

		internal BML footerTemplate {
			get {
				return this.footerBinding;
			}
			set {
				this.footerBinding = value;
			}
		}

		internal override XVN DataContainer {
			get {
				return base.DataContainer;
			}
		}

		/// <summary>
		/// Returns pullToRefresh.Layout rather than the inflated view, so that layout is what the
		/// fragment shows.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (2130903109, container, false);
			this.gridView = view.FindViewById<AdvancedGridView> (2131493043);
			this.emptyLabel = view.FindViewById<TextView> (Android.Resource.Id.Empty);
			this.InitializeEmptyLabel ();
			this.ApplyEmptyMessage ();
			gridView.ItemClick += this.OnItemClick;
			// The long-click handler is wired only if DeleteItemDelegate is already set when the
			// view is created. Setting the delegate later does not wire it.
			if (DeleteItemDelegate != null) {
				gridView.ItemLongClick += this.OnItemLongClick;
			}
			var llHeaderFooter = view.FindViewById<LinearLayout> (2131493001);
			// The footer root goes through RemoveFromParent before AddView, because Android throws
			// when a view that still has a parent is added elsewhere.
			if (!AndroidExtensions.aje (llHeaderFooter) && this.footerBinding != null) {
				llHeaderFooter.AddView (this.footerBinding.VisualRoot.RemoveFromParent (), new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			// The index scroller exists only if IsIndexerEnabled was true at creation time.
			// ApplyGroups later shows or hides it.
			if (IsIndexerEnabled) {
				indexScroller = new IndexScroller (container.Context, this.gridView);
				gridView.GetParent ().AddView (indexScroller);
			}
			pullToRefresh = new GYN (view, this.gridView, PullToRefreshHandler, DataContainer.ApplicationItem.OT);
			ApplyTheme ();
			return pullToRefresh.Layout;
		}

		/// <summary>
		/// The container is attached before the refresh, so events raised during the refresh reach
		/// this class. The slider gets JL after the content is bound, mirroring the IL call in UVL.
		/// </summary>
		public override void EVL ()
		{
			AttachContainer ();
			base.EVL ();
			this.RefreshContent ();

			if (this.slider != null) {
				this.slider.JL ();
			}
		}

		public override void UVL ()
		{
			DetachContainer ();
			if (this.slider != null) {
				this.slider.IL ();
			}
			base.UVL ();
		}


		/// <summary>
		/// The position is resolved against the first group only. When a header is present the grid
		/// counts it as row 0, so position 3 maps to index 2. Reading Header can build the slider.
		/// Any exception, such as groups being null or the index running past the group's end, is
		/// caught and passed to Debug.
		/// </summary>
		void OnItemLongClick (object sender, AdapterView.ItemLongClickEventArgs e)
		{
			try {
				var listOfItems = this.groups.FirstOrDefault ();
				int i = e.Position;
				if (Header != null)
					i--;
				var item = listOfItems.ElementAt (i);
				if (item != null && CanDeleteItemDelegate != null) {
					if (CanDeleteItemDelegate (item)) {
						DeleteItemDelegate (item);
					}
				}
			} catch (Exception e2) {
				e2.Debug (null, true, false);
			}
		}

		public override void OnAttach (Android.App.Activity activity)
		{
			base.OnAttach (activity);
			// AttachContainer is a no-op if EVL already attached the same container.
			AttachContainer ();
		}

		public override void OnDetach ()
		{
			DetachContainer ();
			base.OnDetach ();
		}

		/// <summary>
		/// Detaches the adapter's header view from its parent so it can be reused, then destroys
		/// the slider. A later Header read builds a new slider.
		/// </summary>
		private void ReleaseHeader ()
		{
			if (this.sectionAdapter != null && this.sectionAdapter.Header != null) {
				this.sectionAdapter.Header.RemoveFromParent ();
				this.sectionAdapter.Header = null;
			}

			if (this.slider != null) {
				AndroidExtensions.Destroy (this.slider);
				this.slider = null;
			}
		}

		/// <summary>
		/// Teardown order: container events, then header and slider, then the index scroller,
		/// pull-to-refresh, adapter and grid. The grid's click handler is removed before the grid
		/// is released.
		/// </summary>
		public override void OnDestroyView ()
		{
			DetachContainer ();
			ReleaseHeader ();
			this.groups = null;
			if (this.indexScroller != null) {
				AndroidExtensions.C (this.indexScroller);
				this.indexScroller = null;
			}

			if (this.pullToRefresh != null) {
				this.pullToRefresh.D ();
				this.pullToRefresh = null;
			}

			if (this.sectionAdapter != null) {
				sectionAdapter.Dispose ();
				this.sectionAdapter = null;
			}

			if (!AndroidExtensions.T ((Java.Lang.Object)this.gridView)) {
				gridView.ItemClick -= OnItemClick;
				AndroidExtensions.C (gridView);
				this.gridView = null;
			}

			this.emptyLabel = null;

			base.OnDestroyView ();
		}

		/// <summary>
		/// Data counts as empty when it is null, has no groups, or has one group with no items. For
		/// example, a single group of 0 items shows the empty label. A UGN container that reports
		/// IsUpdating suppresses the label until the update events decide.
		/// </summary>
		private void RefreshContent ()
		{
			var dc = this.DataContainer as UGN;
			var activeData = ActiveData;
			if (activeData == null || (activeData.Count () == 0 || (activeData.Count () == 1 && activeData.First ().Count () == 0))) {
				if (dc == null || !dc.IsUpdating) {
					ShowEmptyMessage ();
				}
			} else {
				BindGroups (activeData);
			}
		}

		/// <summary>
		/// The ref parameter lets this method replace convertView with an MW instance that the
		/// caller then uses. LayoutDefinition takes precedence over the Template string. Each
		/// holder is stored in the view's Tag, where BindItemView and OnItemClick look it up.
		/// </summary>
		private void CreateItemView (ref View convertView)
		{
			SR sr;
			MW mWPaperView;
			if ((mWPaperView = (convertView as MW)) == null) {
				mWPaperView = (convertView = MW.GetInstance (convertView)) as MW;
			}
			// The ApplicationItem is used when UPN() is true; otherwise UBL.IL is used.
			var dataSourceFontPackage = UPN () ? this.DataContainer.ApplicationItem : UBL.IL;
			sr = new SR (mWPaperView, dataSourceFontPackage.OT);
			if (this.LayoutDefinition != null) {
				sr.YIN (LayoutDefinition);
			} else {
				sr.YIN (this.Template);
			}
			mWPaperView.Tag = sr;
			this.viewHolders.Add (sr);
			sr.ApplyTheme ();
		}


		/// <summary>
		/// Binds one cell. It finds the holder in the MW tag, gives the row a state-list
		/// background, sets DataObject, and may request the next page.
		/// </summary>
		private void BindItemView (int position, View convertView, CMSListContent dataItem)
		{
			var sr = (convertView as MW);
			if (!(convertView is MW)) {
				sr = (convertView = MW.GetInstance (convertView)) as MW;
			}
			var holder = sr.Tag as SR;
			if (holder == null) {
				YK.G ("Tag is not ViewHolder");
				return;
			}
			if (AndroidExtensions.aje (holder.View)) {
				return;
			}
			// This marks alternate rows, not alternate cells. With Columns = 2, positions 0 and 1
			// are alternate, 2 and 3 are normal, and 4 and 5 are alternate again. With Columns =
			// 1, every even position is alternate.
			bool alternate = position % (Columns * 2) < Columns;

			if (this.pressedBackground == default(Color)) {
				// The pressed color comes from the theme's HasAlternateColor when AQN.R reports
				// it; otherwise it is UG.Q applied to BodyColor with 0.35f.
				this.pressedBackground = this.AQN.R ("HasAlternateColor", true) ? this.AQN.C ["HasAlternateColor"] : UG.Q (this.AQN.BodyColor, 0.35f);
			}
			if (alternate) {
				if (this.alternateBackground == default(Android.Graphics.Color)) {
					this.alternateBackground = this.AQN.C ["BackgroundColor", "#FFFFFF"];
				}
			}
			if (!alternate) {
				if (this.normalBackground == default(Color)) {
					this.normalBackground = this.AQN.C ["BackgroundColor"];
				}
			}
			holder.View.SetBackgroundDrawable (this.CreateStateBackground (alternate ? this.alternateBackground: this.normalBackground, pressedBackground));
			holder.DataObject = dataItem;
			UpdateItemView (convertView, position);

			// Position 0 never triggers paging. Paging is requested only when the bound position
			// equals sectionAdapter.V.
			if (position != 0 && sectionAdapter != null && sectionAdapter.V == position) {
				RequestMoreItems ();
			}
		}

		/// <summary>
		/// Paging is requested only for MCL containers, only while the fragment and grid are alive,
		/// and only once at a time. The work runs on a thread-pool thread.
		/// </summary>
		private void RequestMoreItems ()
		{
			if (AndroidExtensions.T (this) || AndroidExtensions.aje (this.gridView) || this.isLoadingMore || DataContainer == null || !(DataContainer is MCL)) {
				return;
			}
			this.isLoadingMore = true;
			System.Threading.ThreadPool.QueueUserWorkItem (this.LoadMoreItems);
		}

		/// <summary>
		/// A StateListDrawable uses the first entry whose states match. Focused or pressed
		/// therefore shows pressedColor. The last entry uses negated attributes, so it matches only
		/// when the view is neither pressed nor focused.
		/// </summary>
		private Drawable CreateStateBackground (Color normalColor, Color pressedColor)
		{
			var buttonNormal = new ColorDrawable (normalColor);
			var buttonPressed = new ColorDrawable (pressedColor);
			var states = new StateListDrawable ();
			states.AddState (new int[] { Android.Resource.Attribute.StateFocused }, buttonPressed);
			states.AddState (new int[] { Android.Resource.Attribute.StatePressed }, buttonPressed);
			states.AddState (new int[] { -Android.Resource.Attribute.StatePressed, -Android.Resource.Attribute.StateFocused }, buttonNormal);
			return states;
		}

		private void UpdateItemView (View convertView, int position)
		{
		}

		/// <summary>
		/// The holder is read from the clicked view's Tag. ItemSelected is copied to a local so the
		/// null check and the call use the same delegate.
		/// </summary>
		private void OnItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			var sr = (e.View.Tag as SR);
			if (sr == null) {
				YK.U ("Tag is not ViewHolder");
				return;
			}
			var itemSelected = ItemSelected;
			if (itemSelected != null) {
				itemSelected (sr.DataObject);
			}
		}

		private void InitializeEmptyLabel ()
		{
			this.emptyLabel.NotDestroyed (new Action<TextView> (this.StyleEmptyLabel));
		}

		/// <summary>
		/// The visibility is changed only on the transition to Visible, so the AndroidExtensions.T
		/// call with 400 runs once per appearance, not on every call.
		/// </summary>
		protected void ShowEmptyMessage ()
		{
			UIManager.CheckRunningOnUI (false);
			this.emptyLabel.NotDestroyed (delegate (TextView theLabel) {
				if (theLabel.Visibility != ViewStates.Visible) {
					theLabel.Visibility = ViewStates.Visible;
					AndroidExtensions.T (theLabel, 400, null);
				}
			});
		}

		protected void HideEmptyMessage ()
		{
			UIManager.CheckRunningOnUI (false);
			this.emptyLabel.NotDestroyed (delegate(TextView label) {
				return label.Visibility = ViewStates.Gone;
			});
		}

		/// <summary>
		/// The text is captured in the lambda handed to BX.IL. Nothing happens when
		/// AndroidExtensions.T(this) is true.
		/// </summary>
		private void SetEmptyMessageText (string text)
		{
			if (!AndroidExtensions.T (this)) {
				BX.IL (new Action (() => this.emptyLabel.NotDestroyed ((TextView theLabel) => AndroidExtensions.ajh (theLabel, text, true))));
			}
		}

		/// <summary>
		/// Detaching first stops a previous container from keeping these handlers. UpdateFailed is
		/// routed to OnLoadFinished, so a failure also re-enables pull-to-refresh.
		/// </summary>
		protected void AttachContainer ()
		{
			if (this.attachedContainer == this.DataContainer) {
				return;
			}
			DetachContainer ();
			if (this.DataContainer != null) {
				this.attachedContainer = this.DataContainer;
				this.attachedContainer.DidStartParsing += new Action (this.OnLoadStarted);
				this.attachedContainer.DidStartUpdating += new Action (this.OnUpdateStarted);
				this.attachedContainer.UpdateCompleted += new LCL (this.OnUpdateFinished);
				this.attachedContainer.UpdateFailed += new NWL (this.OnLoadFinished);
			}
		}

		/// <summary>
		/// The field is cleared before unsubscribing. Removing with new delegate instances works
		/// because delegates compare equal when target and method match.
		/// </summary>
		protected void DetachContainer ()
		{
			if (this.attachedContainer == null) {
				return;
			}
			var container = this.attachedContainer;
			this.attachedContainer = null;
			container.DidStartParsing -= new Action (this.OnLoadStarted);
			container.DidStartUpdating -= new Action (this.OnUpdateStarted);
			container.UpdateCompleted -= new LCL (this.OnUpdateFinished);
			container.UpdateFailed -= new NWL (this.OnLoadFinished);
		}

		private View CreateSectionHeaderView (View convertView)
		{
			PEL.Q (OJK.N (38217), convertView);
			var headerItemView = convertView as MW;
			if (!(convertView is MW)) {
				headerItemView = MW.GetInstance (convertView);
			}
			ThemeSectionHeader (headerItemView);
			return headerItemView;
		}

		/// <summary>
		/// Colors and a 14 dip title size are applied only when SupportsTheme is true. Otherwise
		/// the layout's own styling stays.
		/// </summary>
		protected void ThemeSectionHeader (MW headerItemView)
		{
			PEL.Q (OJK.N (38217), headerItemView);
			if (SupportsTheme) {
				headerItemView.FindView<View> (2131493000).SetBackgroundColor (this.AQN.TitleColor);
				headerItemView.FindView<LinearLayout> (2131492998).SetBackgroundColor (this.AQN.C [OJK.N (25110)]);
				TextView title = headerItemView.FindView<TextView> (2131492999);
				title.SetTextColor (this.AQN.TitleColor);
				title.SetTextSize (ComplexUnitType.Dip, 14f);
			}
		}

		/// <summary>
		/// Builds the slider only when none usable exists, and returns null if the fragment check
		/// AndroidExtensions.T(this) is true. The slider's height is measured from a throwaway
		/// binding of SliderTemplate to the first group. The width is the grid's measured width
		/// minus its left and right padding, so 1080 with 16 px on each side gives 1048. If the
		/// fragment is not shown, the slider gets IL at once.
		/// </summary>
		protected HLK<CMSListContent> CreateSlider ()
		{
			if (AndroidExtensions.aje (this.slider)) {
				if (AndroidExtensions.T (this)) {
					return null;
				}
				this.slider = new HLK<CMSListContent> (this);
				this.slider.TimerInterval = this.AQN.W (OJK.N (37291), 8000);
				this.slider.N = new Func<int, CMSListContent, View> (this.CreateSliderItemView);
				this.slider.T = ItemSelected;
				BML sliderBinding = HI.BuildView(BML.LoadDefinition(SliderTemplate), this.Activity, null, this.AQN, this);
				if (ActiveData != null) {
					sliderBinding.DataBind (ActiveData.FirstOrDefault (), true);
				}
				int height = AndroidExtensions.MeasureHeight (sliderBinding.VisualRoot, this.gridView.MeasuredWidth - this.gridView.PaddingLeft - this.gridView.PaddingRight);
				this.slider.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, height);
			}
			if (!IsShown) {
				this.slider.IL ();
			}
			return this.slider;
		}

		/// <summary>
		/// The parsed SliderTemplate is cached after the first call. Each item still gets its own
		/// binding and view.
		/// </summary>
		private View CreateSliderItemView (int position, CMSListContent item)
		{
			if (this.sliderItemLayout == null) {
				this.sliderItemLayout = BML.LoadDefinition(SliderTemplate);
			}
			BML itemBinding = HI.BuildView(this.sliderItemLayout, this.Activity, null, this.AQN, this);
			itemBinding.DataBind (item, false);
			return itemBinding.VisualRoot;
		}

		/// <summary>
		/// async void: the caller is not awaited. Exceptions from the UI-thread work are caught
		/// here. ThreadAbortException is dropped, and any other exception is logged.
		/// </summary>
		private async void BindGroups (IEnumerable<IGrouping<string, CMSListContent>> activeGroups)
		{
			PEL.Q (OJK.N (3244), activeGroups);
			if (AndroidExtensions.T (this) || this.Activity == null || !this.IsShown) {
				return;
			}
			try {
				await UIManager.RunOnUiThreadAsync (new Action (() => this.ApplyGroups (activeGroups)), default (CancellationToken)).ConfigureAwait (false);
			} catch (ThreadAbortException) {
			} catch (Exception e) {
				YK.G (OJK.N (579109), e.ToString ());
			}
		}

		/// <summary>
		/// Runs on the UI thread. It re-checks liveness because the fragment or grid may have gone
		/// away between queueing and running.
		/// </summary>
		private void ApplyGroups (IEnumerable<IGrouping<string, CMSListContent>> activeGroups)
		{
			if (AndroidExtensions.T (this) || this.Activity == null || AndroidExtensions.aje (this.gridView) || !this.IsShown) {
				return;
			}
			this.pullToRefresh.bl_ = false;
			// Y becomes true only when the container can refresh and a PullToRefreshHandler
			// exists.
			this.pullToRefresh.Y = this.DataContainer.CanRefresh && this.PullToRefreshHandler != null;
			this.groups = activeGroups;
			GPK adapter = this.sectionAdapter;
			this.gridView.SetNumColumns (this.Columns);
			if (activeGroups.Count () == 0 || (activeGroups.Count () == 1 && activeGroups.First ().Count () == 0)) {
				ShowEmptyMessage ();
			} else {
				HideEmptyMessage ();
			}
			if (adapter == null) {
				adapter = new GPK (this.Activity, 2130903069, new GPK.BPK (this.CreateSectionHeaderView), 2131492999, 1);
			}
			adapter.cv_ = this.Columns;
			adapter.G = this.gridView;
			// Section headers appear only with two or more groups. A single group renders as a
			// plain grid.
			adapter.DisplaySectionHeaders = activeGroups.Count () > 1;
			this.AttachHeader (adapter);
			this.ConfigureAdapter (adapter);

			var sectionNames = new List<string> ();
			var sectionAdapters = new Dictionary<string, IAdapter> ();
			int itemCount = 0;
			// Item adapters are reused by section key and given the new list through W; otherwise
			// a GU is created with the bind and create callbacks. If two groups share a key, the
			// dictionary keeps the last group's adapter and that section is passed to adapter.G
			// twice.
			foreach (var group in activeGroups.ToList ()) {
				string key = GSL.Q (group.Key, "");
				sectionNames.Add (key);
				var itemAdapter = adapter.G (key) as GU<CMSListContent>;
				if (itemAdapter != null) {
					itemAdapter.W = group.ToList ();
				} else {
					itemAdapter = new GU<CMSListContent> (this.Activity, 2130903170, group.ToList (), new GU<CMSListContent>.OU (this.BindItemView), new GU<CMSListContent>.ZU (this.CreateItemView));
				}
				sectionAdapters [key] = itemAdapter;
				itemCount += group.Count ();
			}

			// Sections whose keys are no longer present are removed before the current ones are
			// added, so the adapter ends up holding only this refresh's sections.
			if (adapter.G != null) {
				foreach (string staleSection in adapter.G.Where (section => !sectionNames.Contains (section)).ToList ()) {
					adapter.G (staleSection, true);
				}
				adapter.G (false);
			}
			foreach (string section in sectionNames) {
				adapter.G (section, sectionAdapters [section], 0);
			}

			int sectionCount = WG.Q<IList<string>, int> (adapter.G, sections => sections.Count);
			// The index shows only with more than one section and either at least 8 sections or at
			// least 16 items. For example, 3 sections with 20 items show it, but 3 sections with
			// 10 items do not. Section titles are then reduced to distinct first letters: "apple",
			// "Avocado" and "42nd" give "A" and "4".
			if (this.IsIndexerEnabled && sectionCount > 1 && (sectionCount >= 8 || itemCount >= 16)) {
				if (!AndroidExtensions.aje (this.indexScroller)) {
					this.indexScroller.Visibility = ViewStates.Visible;
					this.indexScroller.Show ();
				}
				adapter.G = adapter.G.Select (section => GetIndexLetter (section)).Distinct ().ToArray ();
			} else {
				this.indexScroller.NotDestroyed ((IndexScroller scroller) => scroller.Visibility = ViewStates.Gone);
			}

			if (adapter != null) {
				adapter.NotifyDataSetChanged ();
			}
			this.sectionAdapter = adapter;
			if (this.gridView.Adapter != adapter) {
				this.gridView.Adapter = adapter;
			}
			// The scroller gets the adapter only when it was made visible above.
			if (this.IsIndexerEnabled && this.indexScroller != null) {
				if (this.indexScroller.Visibility == ViewStates.Visible) {
					this.indexScroller.SetAdapter (adapter);
				}
			}
			if (XM.V) {
				(this.TopImage as NNK).NotDestroyed ((NNK image) => image.YIN = this.gridView);
			}
			// The slider is refilled with SliderItems, and the call passes whether that list is
			// non-empty.
			if (this.slider != null) {
				List<CMSListContent> items = this.SliderItems;
				this.slider.AL (items, this);
				AndroidExtensions.T (this.slider, items.Count > 0, true);
			}
		}

		/// <summary>
		/// Reading Header can build the slider. A null header leaves any header the adapter already
		/// has.
		/// </summary>
		private void AttachHeader (GPK adapter)
		{
			View header = Header;
			if (header != null) {
				adapter.Header = header;
			}
		}

		private void ConfigureAdapter (GPK adapter)
		{
		}

		/// <summary>
		/// OnUpdateStarted and OnLoadStarted do the same thing: turn Y off and hide the empty label
		/// through BX.IL.
		/// </summary>
		private void OnUpdateStarted ()
		{
			if (this.pullToRefresh != null) {
				this.pullToRefresh.Y = false;
			}
			BX.IL (new Action (this.HideEmptyMessage));
		}

		private void OnLoadStarted ()
		{
			if (this.pullToRefresh != null) {
				this.pullToRefresh.Y = false;
			}
			BX.IL (new Action (this.HideEmptyMessage));
		}

		private void OnLoadFinished (object sender)
		{
			if (this.pullToRefresh != null) {
				this.pullToRefresh.Y = true;
				this.pullToRefresh.bl_ = false;
			}
			BX.IL (new Action (this.UpdateMessageAfterLoad));
		}

		/// <summary>
		/// hasItems is read on the event's thread. The label decision inside BX.IL accepts either
		/// the container's list or the adapter's count as proof of content.
		/// </summary>
		private void OnUpdateFinished ()
		{
			if (this.pullToRefresh != null) {
				this.pullToRefresh.Y = true;
				this.pullToRefresh.bl_ = false;
			}
			bool hasItems = false;
			if (this.DataContainer != null) {
				hasItems = this.DataContainer.CMSList.Any ();
			}
			BX.IL (new Action (delegate {
				if (hasItems || (this.sectionAdapter != null && this.sectionAdapter.Count > 0)) {
					this.HideEmptyMessage ();
					return;
				}
				this.ShowEmptyMessage ();
			}));
		}

		protected override void HPN ()
		{
		}

		/// <summary>
		/// A Mutex is owned by the thread that acquired it, so each exit path after a successful
		/// wait releases it in this method. Because BindGroups is async void, the release can
		/// happen before ApplyGroups has run.
		/// </summary>
		protected override void VPN ()
		{
			if (!this.refreshMutex.WaitOne (1000)) {
				YK.H (OJK.N (280158));
				return;
			}
			var activeData = ActiveData;
			if (activeData == null) {
				this.refreshMutex.ReleaseMutex ();
				return;
			}
			DataContainer.ClearCache ();
			this.BindGroups (activeData);
			this.refreshMutex.ReleaseMutex ();
		}

		internal override void QJN ()
		{
		}

		/// <summary>
		/// For a usable drawable, gridView.U is set to it, and then replaced with the theme's
		/// BackgroundColor whenever that color's alpha is above zero (for example 0x80). An
		/// unusable drawable only sets the divider height to 0.
		/// </summary>
		private void SetGridBackground (Android.Graphics.Drawables.Drawable drawable)
		{
			if (AndroidExtensions.aje (this.gridView)) {
				return;
			}
			if (!AndroidExtensions.T (drawable)) {
				this.gridView.U = drawable;
				if (Color.GetAlphaComponent ((int)this.AQN.C ["BackgroundColor"]) > 0) {
					this.gridView.U = this.AQN.C ["BackgroundColor"];
				}
			} else {
				this.gridView.DividerHeight = 0;
			}
		}

		/// <summary>
		/// Backgrounds are applied only to single-column grids. A TabBackgroundImage is loaded
		/// through XE.G and arrives in OnBackgroundLoaded. Otherwise a non-transparent
		/// BackgroundColor uses the drawable resource from DE.X.
		/// </summary>
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
			if (SupportsTheme) {
				if (!AndroidExtensions.aje (this.gridView)) {
					if (this.Columns <= 1) {
						string backgroundImagefilenameOrUrl = this.AQN.C ["TabBackgroundImage"];
						if (!WG.T (backgroundImagefilenameOrUrl)) {
							XE.G (this.gridView, backgroundImagefilenameOrUrl, new Action<Drawable> (this.OnBackgroundLoaded), null, CacheMode.Persistent, default(System.Drawing.Size));
						} else if (Color.GetAlphaComponent ((int)this.AQN.C ["BackgroundColor"]) > 0) {
							SetGridBackground (DE.X (2130837642));
						}
					} 
				}

			}
		}

		public IControlDataBinding Binding {
			get {
				return binding;
			}
			set {
				binding = value;
			}
		}

		public object Value {
			get {
				return boundValue;
			}
			set {
				boundValue = value;
			}
		}

		/// <summary>
		/// Any value from BN.aen below 1 becomes 1. When ZoomOptions.Settings equals MYL.Q, the
		/// tablet column count is one more than the phone count. For example, 2 sets PhoneColumns
		/// to 2 and TabletColumns to 3, and the getter then returns 3. The inner Columns reads
		/// return the already-set field. Setting -1 forces recomputation.
		/// </summary>
		internal int Columns {
			get {
				if (this.columns < 0) {
					var template = DataContainer != null ? DataContainer.ApplicationItem : null;
					if (template != null) {
						this.columns = Math.Max (BN.aen (template ["Columns"]), 1);
						if (template.ZoomOptions != null) {
							if (template.ZoomOptions.Settings == MYL.Q) {
								template.ZoomOptions.PhoneColumns = Columns;
								columns++;
								template.ZoomOptions.TabletColumns = Columns;
							}
						}
					}
				}
				return this.columns;
			}
			set {
				if (this.columns != value) {
					this.columns = value;
				}
			}
		}

		internal bool IsIndexerEnabled {
			get {
				return this.isIndexerEnabled;
			}
			set {
				this.isIndexerEnabled = value;
			}
		}

		/// <summary>
		/// The setter pushes the text to the label immediately; assigning the field directly does
		/// not.
		/// </summary>
		internal string EmptyMessage {
			get {
				return this.emptyMessage;
			}
			set {
				this.emptyMessage = value;
				this.ApplyEmptyMessage ();
			}
		}

		public Action<CMSListContent> DeleteItemDelegate {
			get {
				return this.deleteItemDelegate;
			}
			set {
				this.deleteItemDelegate = value;
			}
		}

		public Func<CMSListContent, bool> CanDeleteItemDelegate {
			get {
				return this.canDeleteItemDelegate;
			}
			set {
				this.canDeleteItemDelegate = value;
			}
		}

		internal bool SupportsTheme {
			get {
				return this.supportsTheme;
			}
			set {
				this.supportsTheme = value;
			}
		}

		internal QML LayoutDefinition {
			get {
				return this.layoutDefinition;
			}
			set {
				this.layoutDefinition = value;
			}
		}

		/// <summary>
		/// Resolution order: the set or cached template, then
		/// ApplicationItem[TemplatePropertyName], overridden on tablets by a non-empty
		/// "&lt;name&gt;_Tablet" entry. If the result is still blank, a generated default is built
		/// and cached. A found template is kept in the field, so later lookups skip the application
		/// item.
		/// </summary>
		internal string Template {
			get {
				if (string.IsNullOrEmpty (template)) {
					template = DataContainer.ApplicationItem [TemplatePropertyName];
					if (UBL.IsTablet) {
						string tabletTemplateName = DataContainer.ApplicationItem [TemplatePropertyName + "_Tablet"];
						if (!string.IsNullOrEmpty (tabletTemplateName)) {
							template = tabletTemplateName;
						}
					}
				}

				if (string.IsNullOrWhiteSpace (template)) {
					if (string.IsNullOrWhiteSpace (generatedTemplate)) {
						generatedTemplate = BuildDefaultTemplate ();
					}
					if (!string.IsNullOrWhiteSpace (generatedTemplate)) {
						return generatedTemplate;
					}
				}
				return template;
			}
			set {
				if (template != value) {
					template = value;
				}
			}
		}

		/// <summary>
		/// SliderTemplate, ShowSlider and SliderItemCount read application-item entries only when
		/// UPN() is true; otherwise they return null, false and 0.
		/// </summary>
		internal string SliderTemplate {
			get {
				if (!UPN()) {
					return null;
				}
				return DataContainer.ApplicationItem ["CellBackgroundImage"];
			}
		}

		internal bool ShowSlider {
			get {
				if (!UPN()) {
					return false;
				}
				return BN.W (DataContainer.ApplicationItem ["AlternatingInterlacedBackground"]);
			}
		}

		internal int SliderItemCount {
			get {
				if (!UPN()) {
					return 0;
				}
				return LSL.N (DataContainer.ApplicationItem ["CellBackgroundAlphaPercent"], 5);
			}
		}

		/// <summary>
		/// Only a successfully parsed, non-empty filter is cached. An empty filter string returns
		/// null and is read again on the next call.
		/// </summary>
		internal XDL RangeFilter {
			get {
				if (this.collectionRange == null) {
					if (UPN ()) {
						var rangeFilter = DataContainer.ApplicationItem ["CollectionRangeFilter"];
						if (string.IsNullOrEmpty (rangeFilter)) {
							return null;
						}
						return this.collectionRange = AMFilterParser.Parse (DataContainer.CMSList, rangeFilter);
					}
				}
				return this.collectionRange;
			}
		}

		/// <summary>
		/// Takes the first SliderItemCount entries of the ungrouped result, keeping only items
		/// accepted by range.Function when a range exists. It returns null when there is no
		/// container or no ungrouped result.
		/// </summary>
		internal List<CMSListContent> SliderItems {
			get {
				if (DataContainer != null) {
					if (DataContainer.UnGroupedResult != null) {
						XDL range = RangeFilter;
						if (range == null) {
							return DataContainer.UnGroupedResult.Take (SliderItemCount).ToList ();
						}
						return DataContainer.UnGroupedResult.Where (item => range.Function (item)).Take (SliderItemCount).ToList ();
					}
				}
				return null;
			}
		}

		internal string TemplatePropertyName {
			get {
				return this.templatePropertyName;
			}
			set {
				this.templatePropertyName = value;
			}
		}

		internal float Padding {
			get {
				return this.padding;
			}
			set {
				this.padding = value;
			}
		}

		internal override Pelvedor.Environment.DataListView ZPN {
			get {
				return Pelvedor.Environment.DataListView.List;
			}
		}

		/// <summary>
		/// All visible items are flattened out of ActiveData and passed with the list to GPN. A
		/// result whose Name is "Title" yields a single label bound with data-field="Title". Empty
		/// is returned when there is no list or no pair.
		/// </summary>
		private string BuildDefaultTemplate ()
		{
			var dbi = DataContainer.CMSList;
			if (dbi == null) {
				return string.Empty;
			}

			List<CMSListContent> allVisible = null;
			if (ActiveData != null) {
				allVisible = ActiveData.SelectMany (g => g).ToList ();
			}
			var templatePair = GPN (dbi, allVisible);
			if (templatePair != null) {
				string strValue = String.Format ("<container direction=\"vertical\">   <label data-field=\"{0}\" margin=\"5\" height=\"wrap_content\" min-height=\"44\" width=\"fill_parent\"></label></container>", templatePair.Name);
				return strValue;
			}
			return string.Empty;
		}

		/// <summary>
		/// Examples: "" gives "#", "zebra" gives "Z", "3D" gives "3", and "!bang" gives "#".
		/// Non-ASCII letters also count, so "éclair" gives "É".
		/// </summary>
		internal static string GetIndexLetter (string title)
		{
			if (string.IsNullOrEmpty (title)) {
				title = "#";
			}
			if (char.IsLetterOrDigit (title [0])) {
				return title [0].ToString ().ToUpperInvariant ();
			}
			return "#";
		}

		/// <summary>
		/// emptyMessage is assigned to the field, not the property, so the label text is not pushed
		/// here. UpdateFailed also reaches OnLoadFinished when the container is attached, so both
		/// handlers run on a failure.
		/// </summary>
		protected override void YQN ()
		{
			SupportsTheme = true;
			this.emptyMessage = AK.J ["Path"];
			if (this.DataContainer != null) {
				this.DataContainer.UpdateFailed += new NWL (this.OnDataReloaded);
			}
			base.YQN ();
		}

		private void OnDataReloaded (object sender)
		{
			BX.IL (new Action (this.UpdateEmptyState));
		}

		/// <summary>
		/// Returns true when the empty state applies. A null input shows the label only when
		/// forced; otherwise it just returns true. The input is enumerated once into a list.
		/// </summary>
		internal bool UpdateEmptyMessage (IEnumerable<IGrouping<string, CMSListContent>> actives, bool forceEmptyMessage = false)
		{
			if (actives == null) {
				if (forceEmptyMessage) {
					ShowEmptyMessage ();
				}
				return true;
			} else {
				var l = actives.ToList ();

				if (l.Count == 0 || (l.Count == 1 && !l [0].Any ())) {
					ShowEmptyMessage ();
					return true;
				}

				HideEmptyMessage ();
			}
			return false;
		}

		public bool PTN {
			get {
				return true;
			}
		}

		private bool jtnValue;

		public bool JTN {
			get {
				return this.jtnValue;
			}
			set {
				this.jtnValue = value;
			}
		}

		private void ApplyEmptyMessage ()
		{
			SetEmptyMessageText (EmptyMessage);
		}

		/// <summary>
		/// Runs on a thread-pool thread. NTN is called only when the MCL reports LTN. The finally
		/// block clears isLoadingMore on every path, including early return and exception.
		/// </summary>
		private void LoadMoreItems (object notused)
		{
			try {
				if (AndroidExtensions.T (this) || AndroidExtensions.aje (this.gridView)) {
					return;
				}
				isLoadingMore = true;
				if (DataContainer != null) {
					var hp = DataContainer as MCL;
					if (hp != null) {
						if (hp.LTN) {
							hp.NTN ();
						}
					}
				}
				isLoadingMore = false;
			} catch (Exception e) {
				YK.G (e);
			} finally {
				isLoadingMore = false;
			}
		}

		/// <summary>
		/// When a header exists, the label is offset by half its height, so 200 gives 100. If the
		/// header has no height yet, the same calculation is passed as a callback to
		/// AndroidExtensions.T on the header.
		/// </summary>
		private void StyleEmptyLabel (TextView theLabel)
		{
			theLabel.SetRoundedBackground (this.AQN.C ["BackgroundColor"], 14f);
			theLabel.TextSize = 14;
			theLabel.SetTextColor (this.AQN.BodyColor);
			if (!AndroidExtensions.aje (Header)) {
				if (Header.Height > 0) {
					AndroidExtensions.J (theLabel, Header.Height / 2);
				} else {
					AndroidExtensions.T (Header, delegate {
						AndroidExtensions.J (theLabel, Header.Height / 2);
					}, false);
				}
			}
		}

		/// <summary>
		/// This decision rests only on the adapter's item count. OnUpdateFinished also consults the
		/// container's list.
		/// </summary>
		private void UpdateMessageAfterLoad ()
		{
			if (sectionAdapter != null && sectionAdapter.Count > 0) {
				HideEmptyMessage ();
			} else {
				ShowEmptyMessage ();
			}
		}

		private void OnBackgroundLoaded (Drawable drawable)
		{
			SetGridBackground (drawable);
		}

		/// <summary>
		/// Forces the label to show when ActiveData is null.
		/// </summary>
		private void UpdateEmptyState ()
		{
			UpdateEmptyMessage (ActiveData, true);
		}
	}
}
