/*
 * Shows the grouped items of its data container in an AdvancedGridView, with section headers, an
 * optional header view or pager, pull-to-refresh, an optional index scroller and an empty-text
 * view. OnCreateView builds the views. CUT and OnAttach hook the container's four events, and DUT,
 * OnDetach and OnDestroyView unhook them and release the views. Data moves from ActiveData through
 * RefreshData or SZT into DisplayData, which runs BindData through UIManager.RunOnUiThreadAsync.
 * BindData fills a reused WZ section adapter with one VAJ per group, whose cells CreateCell builds
 * and BindCell fills. BindCell starts LoadMore at the adapter's UJ position, queuing
 * LoadMoreWorker on the thread pool while isLoadingMore guards against a second load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Com.NineOldAndroids.Animations;
using Pelvedor.Components.Views;
using Android.Support.V4.App;
using Android.Content;
using Android.Support.V4.View;
using System.Threading;
using A;
using MitaDex;
using static Pelvedor.Environment;

namespace A
{
	/// <summary>
	/// Binding, Value, CanBeMaster and IsMaster are plain accessors with no behaviour of their own
	/// beyond their backing fields.
	/// </summary>
	internal sealed class MQJ : XMJ, DZJ, ZD
	{
		/// <summary>
		/// BuildDefaultTemplate fills {0} with a field name, so a field named Title gives one label
		/// bound to Title, with margin 5, at least 44 high and filling the width.
		/// </summary>
		internal const string DefaultTemplateFormat = @"<container direction=""vertical"">   <label data-field=""{0}"" margin=""5"" height=""wrap_content"" min-height=""44"" width=""fill_parent""></label></container>";
		/// <summary>
		/// Holds the groups last passed to BindData and is cleared in OnDestroyView.
		/// </summary>
		private IEnumerable<IGrouping<string, CMSListContent>> currentGroups;
		/// <summary>
		/// Built once by BindData and reused on later binds; BindCell reads its UJ, the empty-state
		/// handlers read its Count, and OnDestroyView disposes it.
		/// </summary>
		private WZ adapter;
		private global::Android.Views.View topImage;
		private global::Android.Widget.TextView emptyView;
		protected global::Pelvedor.Components.Views.AdvancedGridView gridView;
		private global::Pelvedor.Components.Views.IndexScroller indexScroller;
		private List<BL> itemHolders;
		/// <summary>
		/// Lets only one SZT call at a time read ActiveData and start DisplayData, with each wait
		/// bounded to one second.
		/// </summary>
		private Mutex mutex;
		/// <summary>
		/// -1 means not yet computed; ColumnCount reads the container's Columns setting on first
		/// access.
		/// </summary>
		private int columnCount = -1;
		/// <summary>
		/// The container whose events are hooked; Subscribe compares against it to avoid hooking
		/// twice, and Unsubscribe removes handlers from this object even if DataContainer has since
		/// changed.
		/// </summary>
		private ERT subscribedContainer;
		private CDT topTemplateNode;
		private CDT headerTemplateNode;
		private View topView;
		private KDJ pullToRefresh;
		/// <summary>
		/// The three colors are cached by BindCell; default(Color) means not yet read from KAT.
		/// </summary>
		private Android.Graphics.Color alternateColor;
		private Android.Graphics.Color primaryColor;
		private Android.Graphics.Color pressedColor;
		/// <summary>
		/// Set by LoadMore before queuing work and cleared when LoadMoreWorker ends, so later
		/// BindCell hits do not queue another load meanwhile.
		/// </summary>
		private bool isLoadingMore;
		/// <summary>
		/// Created by GetPager; while non-null it takes precedence as HeaderView.
		/// </summary>
		private MS<CMSListContent> pager;
		private KCT pagerItemDefinition;
		private string itemTemplateSource;
		private string defaultItemTemplate;
		private string emptyText;
		private bool bindingEnabled;
		/// <summary>
		/// Cache for MaxRowsExpression.
		/// </summary>
		private SHT maxRowsExpression;
		private Pelvedor.IControlDataBinding binding;
		private object boundValue;
		private bool isIndexerEnabled;
		private Action<Pelvedor.CMSListContent> deleteItemDelegate;
		private Func<Pelvedor.CMSListContent, bool> canDeleteItemDelegate;
		private bool supportsTheme;
		private KCT layoutDefinition;
		private string templatePropertyName;
		private float padding;
		private HashSet<int> cellPositions = new HashSet<int>();

		public MQJ()
			: base()
		{
			mutex = new Mutex();
			itemHolders = new List<BL>();
		}

		internal MQJ(ERT dataContainer, Pelvedor.Style column)
			: base(dataContainer, column)
		{
			mutex = new Mutex();
			itemHolders = new List<BL>();
		}

		/// <summary>
		/// Passes DataListView.List to the base; assigning TopTemplate through its property also
		/// sets topView.
		/// </summary>
		internal MQJ(ERT dataContainer, CDT topTemplate, CDT headerTemplate)
			: base(DataListView.List, dataContainer)
		{
			cellPositions = new HashSet<int>();
			columnCount = -1;
			mutex = new Mutex();
			itemHolders = new List<BL>();
			TopTemplate = topTemplate;
			HeaderTemplate = headerTemplate;
		}

		/// <summary>
		/// The constructor Xamarin.Android uses to wrap an existing Java instance from its JNI
		/// handle; it sets no fields of its own.
		/// </summary>
		public MQJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{ }

		public Android.Views.View TopImage
		{
			get
			{
				return topImage;
			}
			set
			{
				topImage = value;
			}
		}

		/// Returns the top image or the pager or the ItemTemplateParsed depending on the configuration
		public Android.Views.View HeaderView
		{
			// Precedence: an existing pager wins; otherwise, without UsesPager it is topView
			// falling back to TopImage, and with UsesPager it is the pager that GetPager creates.
			// Setting only replaces topView, which an existing pager still overrides.
			get { return pager ?? (!UsesPager ? topView ?? TopImage : GetPager()); }
			set { topView = value; }
		}

		internal CDT TopTemplate
		{
			get { return topTemplateNode; }
			set
			{
				// The setter copies the template's VisualRoot into topView, so HeaderView can
				// return it without UsesPager.
				topTemplateNode = value;
				if (value != null)
				{
					topView = value.VisualRoot;
				}
			}
		}

		internal CDT HeaderTemplate
		{
			get { return headerTemplateNode; }
			set { headerTemplateNode = value; }
		}

		internal override ERT DataContainer => base.DataContainer;

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// The method returns pullToRefresh.Layout rather than this inflated view, so the KDJ
			// layout is what the host shows.
			var view = inflater.Inflate(Resource.Layout.CMSDataListView, container, false);
			gridView = view.FindViewById<AdvancedGridView>(Resource.Id.ItemsGrid);
			emptyView = view.FindViewById<TextView>(Android.Resource.Id.Empty);
			InitializeEmptyView();
			UpdateEmptyText();

			gridView.ItemClick += OnItemClick;
			// Long clicks are wired only if a delete action is already set when the view is
			// created; setting DeleteItemDelegate later does not attach the handler.
			if (DeleteItemDelegate != null)
			{
				gridView.ItemLongClick += OnItemLongClick;
			}

			var header = view.FindViewById<LinearLayout>(Resource.Id.HeaderElement);
			if (!header.abd() && headerTemplateNode != null)
			{
				// The template root goes through RemoveFromParent before AddView, because Android
				// refuses to add a view that already has a parent.
				header.AddView(headerTemplateNode.VisualRoot.RemoveFromParent(), new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
			}

			if (IsIndexerEnabled)
			{
				// The scroller is added to the grid's parent so it sits beside the grid; BindData
				// decides whether it is visible.
				indexScroller = new IndexScroller(container.Context, gridView);
				gridView.GetParent().AddView(indexScroller);
			}

			// We need to set the innermost listview for the PullToRefreshController to be able to tell if we are at the top
			pullToRefresh = new KDJ(view, gridView, PullToRefreshHandler, DataContainer.ApplicationItem.DP);

			// Runs after gridView is found, because ApplyTheme styles the grid.
			ApplyTheme();

			return pullToRefresh.Layout;
		}

		public override void CUT()
		{
			// Subscribe returns at once if this container is already hooked, so the call from
			// OnAttach and this one do not double the handlers.
			Subscribe();

			base.CUT();
			// Rebinds the current ActiveData before calling HJ on an existing pager; DUT undoes
			// this in reverse, with NJ before base.DUT.
			RefreshData();
			if (pager != null)
			{
				pager.HJ();
			}
		}

		public override void DUT()
		{
			Unsubscribe();
			if (pager != null)
			{
				pager.NJ();
			}

			base.DUT();
		}

		private void OnItemLongClick(object sender, Android.Widget.AdapterView.ItemLongClickEventArgs e)
		{
			try
			{
				// The item is taken from the pressed cell itself, so section headers and the top
				// header resolve to no item.
				BL itemHolder = e.View.Tag as BL;
				var item = itemHolder != null ? itemHolder.DataObject as Pelvedor.CMSListContent : null;
				// Deletion needs both delegates: with no CanDeleteItemDelegate, or one that
				// returns false, a long click deletes nothing.
				if (item != null && CanDeleteItemDelegate != null && CanDeleteItemDelegate(item))
				{
					DeleteItemDelegate(item);
				}
			}
			catch (Exception exception)
			{
				// Errors from either delegate are passed to Debug rather than escaping the click
				// handler.
				exception.Debug();
			}
		}

		public override void OnAttach(Android.App.Activity activity)
		{
			base.OnAttach(activity);
			Subscribe();
		}

		public override void OnDetach()
		{
			Unsubscribe();
			base.OnDetach();
		}

		private void ReleaseHeader()
		{
			// Detaches the adapter's header view so it can be attached again later, and destroys
			// the pager so the next GetPager builds a new one.
			WZ header = adapter;
			if (header != null)
			{
				if (header.Header != null)
				{
					header.Header.RemoveFromParent();
					header.Header = null;
				}
			}
			if (pager != null)
			{
				pager.Destroy();
				pager = null;
			}
		}

		public override void OnDestroyView()
		{
			// Events are unhooked first, so no container handler runs while the header, pager,
			// scroller, pull-to-refresh, adapter and grid are released below.
			Unsubscribe();
			ReleaseHeader();
			currentGroups = null;

			if (indexScroller != null)
			{
				indexScroller.Y();
				indexScroller = null;
			}

			if (pullToRefresh != null)
			{
				pullToRefresh.N();
				pullToRefresh = null;
			}

			if (adapter != null)
			{
				adapter.Dispose();
				adapter = null;
			}

			if (!gridView.H())
			{
				gridView.ItemClick -= OnItemClick;
				gridView.Y();
				gridView = null;
			}

			emptyView = null;
			base.OnDestroyView();
		}

		private void RefreshData()
		{
			ZUU dc = DataContainer as ZUU;
			var array = ActiveData;
			// Treats null, zero groups, or a single empty group as no data. For example, one group
			// with 0 items shows the empty view, and one group with 3 items goes to DisplayData.
			if (array == null || array.Count() == 0 || (array.Count() == 1 && array.First().Count() == 0))
			{
				// A ZUU container that reports IsUpdating suppresses the empty view, so the empty
				// text is not shown while an update is still running.
				if (dc == null || !dc.IsUpdating)
				{
					ShowEmptyView();
				}
				return;
			}

			DisplayData(array);
		}

		private void CreateCell(ref Android.Views.View cell)
		{
			// The cell is wrapped in a VO if needed and handed back through ref, so the caller
			// receives the wrapper.
			VO tag = cell as VO;
			if (tag == null)
			{
				var vo = VO.GetInstance(cell);
				cell = vo;
				tag = (VO)vo;
			}
			VO view = tag;

			// Uses the container's application item when YZT() holds, and otherwise MRT.WJ; only
			// its DP is passed to BL.
			XGT item = YZT() ? DataContainer.ApplicationItem : MRT.WJ;

			BL itemHolder = new BL(view, item.DP);

			// A LayoutDefinition takes priority over the ItemTemplateSource markup.
			if (LayoutDefinition != null)
			{
				itemHolder.YKT(LayoutDefinition);
			}
			else
			{
				itemHolder.YKT(ItemTemplateSource);
			}

			// BindCell, OnItemClick and OnItemLongClick all find the BL through this Tag.
			view.Tag = itemHolder; // Tag the view as the iteminfo object

			itemHolders.Add(itemHolder);

			itemHolder.ApplyTheme();
		}

		private void BindCell(int position, Android.Views.View cell, Pelvedor.CMSListContent item)
		{
			VO vo = cell as VO;
			if (!(cell is VO))
			{
				vo = VO.GetInstance(cell);
				cell = vo;
			}
			VO viewHolder = (VO)vo;

			BL itemHolder = viewHolder.Tag as BL;
			if (itemHolder == null)
			{
				PET.V("Missing itemHolder in DataListView (DLH9Y).");
				return;
			}

			// Workaround of a weird behaviour of Android GridView when having a fixed number of colums when a cell is updated
			if (itemHolder.View.abd())
			{
				return;
			}

			// pair is true for the first ColumnCount positions of every two rows, so whole rows
			// alternate. With ColumnCount 3, positions 0–2 give 0–2 mod 6, which is below 3, so
			// true; positions 3–5 are false; position 6 is true again.
			bool pair = position % (ColumnCount * 2) < ColumnCount;

			// Each color is read once and cached; a theme color equal to default(Color) is read
			// again on every bind.
			if (pressedColor == default(Android.Graphics.Color))
			{
				// The BodyColor entry is used when KAT.N reports it; otherwise KAT.BodyColor is
				// passed through DCJ.T with 0.35.
				pressedColor = KAT.N("BodyColor", true) ? KAT.H["BodyColor"] : DCJ.T(KAT.BodyColor, 0.35f);
			}
			if (pair)
			{
				if (primaryColor == default(Android.Graphics.Color))
				{
					primaryColor = KAT.H["Frame1Color", "TableColor"];
				}
			}
			if (!pair)
			{
				if (alternateColor == default(Android.Graphics.Color))
				{
					alternateColor = KAT.H["TableColor"];
				}
			}
			// A new drawable is built on each bind because a recycled cell may move between paired
			// and unpaired rows.
			itemHolder.View.SetBackgroundDrawable(pair ? CreateStateBackground(primaryColor, pressedColor) : CreateStateBackground(alternateColor, pressedColor));

			itemHolder.DataObject = item;
			UpdateCellColor(cell, position);

			// LoadMore fires when the bound position equals adapter.UJ; position 0 is excluded.
			if (position != 0 && adapter != null)
			{
				if (adapter.UJ == position)
				{
					LoadMore();
				}
			}
		}

		private void LoadMore()
		{
			// Only a DBT container is loaded further, since LoadMoreWorker needs its NKT and KKT.
			if (this.H() || gridView.abd() || isLoadingMore || DataContainer == null || DataContainer is DBT == false)
			{
				return;
			}
			// The flag is set before queuing, so BindCell hits that arrive before the worker
			// starts are ignored.
			isLoadingMore = true;

			ThreadPool.QueueUserWorkItem(LoadMoreWorker);
		}

		private Android.Graphics.Drawables.Drawable CreateStateBackground(Color background, Color highlight)
		{
			ColorDrawable bg = new ColorDrawable(background);
			ColorDrawable pressed = new ColorDrawable(highlight);
			StateListDrawable states = new StateListDrawable();
			// StateListDrawable picks the first entry that matches, so pressed and focused must
			// come before the last entry, which requires neither state and shows the plain
			// background.
			states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, pressed);
			states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, pressed);
			states.AddState(new int[] { -Android.Resource.Attribute.StatePressed, -Android.Resource.Attribute.StateFocused }, bg);
			return states;
		}

		private void UpdateCellColor(Android.Views.View cell, int position)
		{
		}

		private void OnItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// Views without a BL Tag, such as section headers, are logged and ignored instead of
			// raising ItemSelected.
			BL itemHolder = e.View.Tag as BL;
			if (itemHolder == null)
			{
				PET.O("Missing itemHolder in DataListView (DLH9Y).");
				return;
			}

			var callblack = ItemSelected;
			if (callblack != null)
			{
				callblack(itemHolder.DataObject);
			}
		}

		private void InitializeEmptyView()
		{
			emptyView.NotDestroyed(StyleEmptyView);
		}

		protected void ShowEmptyView()
		{
			YW.LJ(false);
			emptyView.NotDestroyed(ShowView);
		}

		protected void HideEmptyView()
		{
			YW.LJ(false);
			emptyView.NotDestroyed(HideView);
		}

		private void UpdateEmptyText()
		{
			SetEmptyText(EmptyText);
		}

		private void SetEmptyText(string text)
		{
			if (!this.H())
			{
				// Assigning EmptyText before OnCreateView only stores it, and OnCreateView applies
				// it through UpdateEmptyText.
				YW.LJ(() =>
				{
					emptyView.NotDestroyed(view => view.abh(text, true));
				});
			}
		}

		protected void Subscribe()
		{
			if (subscribedContainer == DataContainer)
			{
				return;
			}
			Unsubscribe();

			if (DataContainer != null)
			{
				// The container goes into the field and a local at once, so the handlers are added
				// to the same object Unsubscribe will remove them from.
				var xy = subscribedContainer = DataContainer;
				xy.ZSJ += OnLoadingStarted;
				xy.HSJ += OnRefreshStarted;
				xy.PSJ += OnLoadingFinished;
				xy.WSJ += OnDataReceived;
			}
		}

		protected void Unsubscribe()
		{
			if (subscribedContainer == null)
			{
				return;
			}

			var xyz = subscribedContainer;
			// The field is cleared before the handlers are removed, so Subscribe sees no current
			// subscription afterwards.
			subscribedContainer = null;

			xyz.ZSJ -= OnLoadingStarted;
			xyz.HSJ -= OnRefreshStarted;
			xyz.PSJ -= OnLoadingFinished;
			xyz.WSJ -= OnDataReceived;
		}

		private Android.Views.View CreateSectionHeader(Android.Views.View view)
		{
			LST.G("temp", view);
			VO basicView = view as VO;
			if (!(view is VO))
			{
				var temp = VO.GetInstance(view);
				view = temp;
				basicView = (VO)temp;
			}
			VO item = basicView;

			ApplySectionHeaderTheme(item);

			return item;
		}

		protected void ApplySectionHeaderTheme(VO header)
		{
			LST.G("item", header);
			// Without SupportsTheme the header layout keeps its own styling; with it, the border
			// and text use TitleColor on a TableColor background at 14 dip.
			if (SupportsTheme)
			{
				header.FindView<View>(Resource.Id.Ticker_Border).SetBackgroundColor(KAT.TitleColor);
				header.FindView<LinearLayout>(Resource.Id.Ticker_TextLayout).SetBackgroundColor(KAT.H["TableColor"]);
				TextView text = header.FindView<TextView>(Resource.Id.Ticker_Text);
				text.SetTextColor(KAT.TitleColor);
				text.SetTextSize(ComplexUnitType.Dip, 14f);
			}
		}

		protected MS<CMSListContent> GetPager()
		{
			// Built once: the interval comes from KAT.Q for ClosedTicker with 8000 passed, and J
			// and T are set to create items and report selections.
			if (pager.abd())
			{
				// Returns null only when no pager exists yet and H() holds.
				if (this.H())
				{
					return null;
				}
				pager = new MS<CMSListContent>(this);
				pager.TimerInterval = KAT.Q("ClosedTicker", 8000);
				pager.J = CreatePagerItem;
				pager.T = ItemSelected;

				CDT template = BA.TJ(CDT.ZJ(PagerFormName), Activity, null, KAT, this);

				if (ActiveData != null)
				{
					// The height template is bound to the first group of ActiveData, or left
					// unbound when ActiveData is null.
					template.WJ(ActiveData.FirstOrDefault(), true);
				}
				// Measured against the grid width minus horizontal padding, so every page shares
				// one height; a 1080-wide grid with 24 padding per side is measured at 1032.
				int height = template.VisualRoot.MeasureHeight(gridView.MeasuredWidth - gridView.PaddingLeft - gridView.PaddingRight);
				pager.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, height);
			}

			// A pager requested while the view is hidden gets NJ, as in DUT.
			if (!IsShown)
			{
				pager.NJ();
			}

			return pager;
		}

		private View CreatePagerItem(int position, Pelvedor.CMSListContent item)
		{
			// The parsed form definition is cached, and a new template is built for each item,
			// bound with false unlike GetPager's true.
			if (pagerItemDefinition == null)
			{
				pagerItemDefinition = CDT.ZJ(PagerFormName);
			}

			CDT template = BA.TJ(pagerItemDefinition, Activity, null, KAT, this);

			template.WJ(item, false);

			return template.VisualRoot;
		}

		private async void DisplayData(IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> beta)
		{
			LST.G("ative", beta);
			// This is async void, so callers get no result. It returns without binding when H()
			// holds, Activity is null or the view is hidden.
			if (this.H() || Activity == null || !IsShown)
			{
				return;
			}

			try
			{
				// Binding touches views, so it runs through UIManager.RunOnUiThreadAsync. ConfigureAwait(false) is
				// harmless here because nothing after the await touches the UI.
				await UIManager.RunOnUiThreadAsync(() => BindData(beta), default(CancellationToken)).ConfigureAwait(false);
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception exception)
			{
				// Errors from BindData are logged here rather than reaching the caller.
				PET.V("Error while binding the data list: {0}", exception.ToString());
			}
		}

		private void BindData(IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> beta)
		{
			if (this.H() || Activity == null || gridView.abd() || !IsShown)
			{
				return;
			}

			pullToRefresh.aq_ = false;
			// pullToRefresh.H becomes true only when the container can refresh and a
			// PullToRefreshHandler is set.
			pullToRefresh.H = DataContainer.CanRefresh && PullToRefreshHandler != null;
			currentGroups = beta;

			var headerView = adapter;

			// The column count goes to both the grid and the adapter's i_ on every bind, so a
			// ColumnCount change takes effect at the next bind.
			gridView.SetNumColumns(ColumnCount);

			if (beta.Count() == 0 || (beta.Count() == 1 && beta.First().Count() == 0))
			{
				ShowEmptyView();
			}
			else
			{
				HideEmptyView();
			}

			if (headerView == null)
			{
				// Created only when no adapter exists yet, so sections and the header carry over
				// between binds.
				headerView = new WZ(Activity, Resource.Layout.CMSDataListViewHeaderSingle, CreateSectionHeader, Resource.Id.Ticker_Text, 1);
			}
			headerView.i_ = ColumnCount;

			headerView.GJ = gridView; // Needed to get the display state of the headers

			// Section headers appear only with two or more groups; a single group shows as a plain
			// grid.
			headerView.DisplaySectionHeaders = beta.Count() > 1;

			// Add the optional top element
			AddHeader(headerView);

			// Add the title if the action is configured to have one
			AddTitle(headerView);

			List<string> keys = new List<string>();

			var content = new Dictionary<string, IAdapter>();
			int total = 0;

			foreach (var group in beta.ToList())
			{
				// Each key passes through PHT.G with an empty fallback. An existing VAJ for that
				// key gets its list replaced; otherwise a new VAJ is made with BindCell and
				// CreateCell.
				var keysx = PHT.G(@group.Key, "");
				keys.Add(keysx);
				var itemList = headerView.GJ(keysx) as VAJ<Pelvedor.CMSListContent>;
				if (itemList != null)
				{
					itemList.R = @group.ToList();
				}
				else
				{
					itemList = new VAJ<Pelvedor.CMSListContent>(Activity, Resource.Layout.CMSDataListViewCellSingle, @group.ToList(), BindCell, CreateCell);
				}

				content[keysx] = itemList;
				total += @group.Count();
			}

			if (headerView.GJ != null)
			{
				// Sections whose keys are no longer present are removed, and GJ(false) is called
				// before the current sections are added back in group order.
				var toRemove = headerView.GJ.Where(s => !keys.Contains(s)).ToList();

				foreach (var key in toRemove)
				{
					headerView.GJ(key, true);
				}
				headerView.GJ(false);
			}

			foreach (var key in keys)
			{
				headerView.GJ(key, content[key], 0);
			}

			int sectionCount = Pelvedor.AndroidExtensions.NotNull<IList<string>, int>(headerView.GJ, sections => sections.Count);
			// The scroller shows only with more than one section and either 8 or more sections or
			// 16 or more items: 3 sections with 20 items show it, while 3 sections with 10 items
			// hide it.
			if (IsIndexerEnabled && sectionCount > 1 && (sectionCount >= 8 || total >= 16))
			{
				if (!indexScroller.abd())
				{
					indexScroller.Visibility = ViewStates.Visible;
					indexScroller.Show();
				}
				// Index labels become the distinct GetIndexKey values, so sections Apple and
				// Avocado share one A entry.
				headerView.GJ = headerView.GJ.Select(_ => GetIndexKey(_)).Distinct().ToArray();
			}
			else
			{
				indexScroller.NotDestroyed(scroller => scroller.Visibility = ViewStates.Gone);
			}

			if (headerView != null)
			{
				// Notify the view of the change
				headerView.NotifyDataSetChanged();
			}
			adapter = headerView;
			// Do we have the correct adapter already?
			if (gridView.Adapter != headerView)
			{
				gridView.Adapter = headerView;
			}

			if (IsIndexerEnabled && indexScroller != null)
			{
				if (indexScroller.Visibility == ViewStates.Visible)
				{
					indexScroller.SetAdapter(headerView);
				}
			}

			if (BP.TJ)
			{
				var t = TopImage as FS;
				t.NotDestroyed(image => image.ScrollView = gridView);
			}

			// Pager:
			// Should it be shown?
			if (pager != null)
			{
				// Gives the pager the current PagerItems, and H receives whether there is at least
				// one.
				var items = PagerItems;
				pager.WJ(items, this);
				pager.H(items.Count > 0, true);
			}
		}

		private void AddHeader(WZ target)
		{
			var temp = HeaderView;
			// Only a non-null HeaderView is set, so a reused adapter keeps its earlier header when
			// HeaderView is null.
			if (temp != null)
			{
				target.Header = temp;
			}
		}

		private void AddTitle(WZ target)
		{
		}

		private void ShowEmptyMessage(string message)
		{
			YW.LJ(() =>
			{
				EmptyText = message;
				ShowEmptyView();
			});
		}

		private void OnRefreshStarted()
		{
			// While loading or refreshing, pullToRefresh.H is false and the empty text is hidden;
			// the two handlers below set H back to true and aq_ to false.
			if (pullToRefresh != null)
			{
				pullToRefresh.H = false;
			}

			YW.LJ(HideEmptyView);
		}

		private void OnLoadingStarted()
		{
			if (pullToRefresh != null)
			{
				pullToRefresh.H = false;
			}

			YW.LJ(HideEmptyView);
		}

		private void OnDataReceived(object state)
		{
			if (pullToRefresh != null)
			{
				pullToRefresh.H = true;
				pullToRefresh.aq_ = false;
			}

			YW.LJ(UpdateEmptyViewFromAdapter);
		}

		private void OnLoadingFinished()
		{
			if (pullToRefresh != null)
			{
				pullToRefresh.H = true;
				pullToRefresh.aq_ = false;
			}

			// any is taken from the container's YKT before YW.LJ, while adapter.Count is read
			// inside the callback; the empty view shows only when both are empty.
			bool any = false;
			if (DataContainer != null)
			{
				any = DataContainer.YKT.Any();
			}

			YW.LJ(() =>
			{
				if (any || (adapter != null && adapter.Count > 0))
				{
					HideEmptyView();
				}
				else
				{
					ShowEmptyView();
				}
			});
		}

		protected override void VZT()
		{
		}

		protected override void SZT()
		{
			// Waits at most 1000 ms; on timeout it logs and skips this refresh. Each early return
			// releases the mutex.
			if (!mutex.WaitOne(1000))
			{
				PET.GJ("Mutex timeout");
				return;
			}
			var active = ActiveData;
			if (active == null)
			{
				mutex.ReleaseMutex();
				return;
			}
			DataContainer.VKT();
			// DisplayData only starts the bind, so the mutex is not held while binding runs.
			DisplayData(active);
			mutex.ReleaseMutex();
		}

		internal override void LZT()
		{
		}

		private void SetDivider(Android.Graphics.Drawables.Drawable divider)
		{
			if (gridView.abd())
			{
				return;
			}

			// A drawable becomes gridView.V, replaced by TableBorderColor when that color has
			// non-zero alpha; a drawable for which H() holds sets DividerHeight to 0 instead.
			if (!divider.H())
			{
				gridView.V = divider;
				if (Android.Graphics.Color.GetAlphaComponent((int)KAT.H["TableBorderColor"]) > 0)
				{
					gridView.V = KAT.H["TableBorderColor"];
				}
			}
			else
			{
				gridView.DividerHeight = 0;
			}
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			if (SupportsTheme)
			{
				if (!gridView.abd())
				{
					// Only grids with one column get a table image or divider.
					if (ColumnCount <= 1)
					{
						string bgImg = KAT.H["TableImage"];

						if (!Pelvedor.StringExtensions.IsNullOrEmpty(bgImg))
						{
							string source = bgImg;
							// OnTableImageLoaded passes the loaded image to SetDivider. The method
							// returns here, so the TableBorderColor divider below applies only
							// when no TableImage is set.
							YCJ.GJ(gridView, source, OnTableImageLoaded, null, Pelvedor.CacheMode.Persistent, default(System.Drawing.Size));
							return;
						}

						if (Android.Graphics.Color.GetAlphaComponent((int)KAT.H["TableBorderColor"]) > 0)
						{
							SetDivider(TDJ.W(Resource.Drawable.divider_horizontal_bright_opaque));
						}
					}
				}
			}
		}

		public IControlDataBinding Binding { get { return binding; } set { binding = value; } }
		public object Value { get { return boundValue; } set { boundValue = value; } }

		internal int ColumnCount
		{
			get
			{
				// Computed once, at least 1. When ZoomOptions.Settings equals IWT.G, Columns 2
				// gives PhoneColumns 2, then the count rises to 3 and TabletColumns becomes 3; the
				// nested ColumnCount reads return the field because it is already set. Without an
				// application item it stays -1 and is retried on the next read.
				if (columnCount < 0)
				{
					XGT item = DataContainer != null ? DataContainer.ApplicationItem : null;

					if (item != null)
					{
						columnCount = Math.Max(Global.DBInt(item["Columns"]), 1);

						if (item.ZoomOptions != null)
						{
							if (item.ZoomOptions.Settings == IWT.G)
							{
								item.ZoomOptions.PhoneColumns = ColumnCount;
								columnCount++;

								item.ZoomOptions.TabletColumns = ColumnCount;
							}
						}
					}
				}
				return columnCount;
			}
			set
			{
				if (columnCount != value)
				{
					columnCount = value;
				}
			}
		}

		internal bool IsIndexerEnabled { get { return isIndexerEnabled; } set { isIndexerEnabled = value; } }

		internal string EmptyText
		{
			get { return emptyText; }
			set
			{
				emptyText = value;

				UpdateEmptyText();
			}
		}

		public Action<Pelvedor.CMSListContent> DeleteItemDelegate { get { return deleteItemDelegate; } set { deleteItemDelegate = value; } }
		public Func<Pelvedor.CMSListContent, bool> CanDeleteItemDelegate { get { return canDeleteItemDelegate; } set { canDeleteItemDelegate = value; } }

		internal bool SupportsTheme { get { return supportsTheme; } set { supportsTheme = value; } }
		internal KCT LayoutDefinition { get { return layoutDefinition; } set { layoutDefinition = value; } }

		internal string ItemTemplateSource
		{
			get
			{
				// The TemplatePropertyName entry is read, and on tablets it is replaced by the
				// entry named with a Tablet suffix when that is non-empty; a non-empty result is
				// cached.
				if (string.IsNullOrEmpty(itemTemplateSource))
				{
					itemTemplateSource = DataContainer.ApplicationItem[TemplatePropertyName];

					if (MRT.IsTablet)
					{
						string value = DataContainer.ApplicationItem[TemplatePropertyName + "Tablet"];
						if (!string.IsNullOrEmpty(value))
						{
							itemTemplateSource = value;
						}
					}
				}
				// A blank template falls back to the cached BuildDefaultTemplate result; if that
				// is also blank, the blank configured value is returned.
				if (string.IsNullOrWhiteSpace(itemTemplateSource))
				{
					if (string.IsNullOrWhiteSpace(defaultItemTemplate))
					{
						defaultItemTemplate = BuildDefaultTemplate();
					}

					if (!string.IsNullOrWhiteSpace(defaultItemTemplate))
					{
						return defaultItemTemplate;
					}
				}

				return itemTemplateSource;
			}
			set
			{
				if (itemTemplateSource != value)
				{
					itemTemplateSource = value;
				}
			}
		}

		/// <summary>
		/// All three pager settings need YZT(): FormName names the pager form, AddUploadButton
		/// turns the pager on, and FileSelector passes through AZT.U with 5.
		/// </summary>
		internal string PagerFormName => YZT() ? DataContainer.ApplicationItem["FormName"] : null;

		internal bool UsesPager => YZT() ? Global.DBBool(DataContainer.ApplicationItem["AddUploadButton"]) : false;

		internal int PagerItemCount => YZT() ? AZT.U(DataContainer.ApplicationItem["FileSelector"], 5) : 0;

		internal SHT MaxRowsExpression
		{
			get
			{
				// Compiled by VHT.J from the container's YKT. An empty setting returns null
				// without caching, so it is looked up again on each access.
				if (maxRowsExpression == null)
				{
					if (YZT())
					{
						var expression = DataContainer.ApplicationItem["MaxRowsExpression"];

						if (string.IsNullOrEmpty(expression))
						{
							return null;
						}
						return maxRowsExpression = VHT.J(DataContainer.YKT, expression);
					}
				}
				return maxRowsExpression;
			}
		}

		internal List<CMSListContent> PagerItems
		{
			get
			{
				// Null when there is no container or ungrouped result; otherwise the first
				// PagerItemCount items, filtered by the expression's JJ when one exists. A count
				// of 5 with 12 matches gives 5.
				if (DataContainer != null)
				{
					if (DataContainer.UnGroupedResult != null)
					{
						SHT limtingExpressions = MaxRowsExpression;
						if (limtingExpressions == null)
						{
							return DataContainer.UnGroupedResult.Take(PagerItemCount).ToList();
						}
						return DataContainer.UnGroupedResult.Where(limtingExpressions.JJ).Take(PagerItemCount).ToList();
					}
				}
				return null;
			}
		}

		internal string TemplatePropertyName { get { return templatePropertyName; } set { templatePropertyName = value; } }

		internal float Padding { get { return padding; } set { padding = value; } }

		/// Defines the kind of DataListView a element is belonging to
		internal override DataListView IZT => DataListView.List;

		private string BuildDefaultTemplate()
		{
			// Flattens ActiveData, lets FZT choose a field from YKT and those items, and formats
			// DefaultTemplateFormat with its name. It returns an empty string when YKT or the
			// field is null, which ItemTemplateSource treats as no default.
			CJT di = DataContainer.YKT;
			if (di == null)
			{
				return string.Empty;
			}
			List<Pelvedor.CMSListContent> citems = ActiveData?.SelectMany(gr => GroupItems(gr)).ToList();

			Pelvedor.DataModel.AMDataField fl = FZT(di, citems);
			if (fl != null)
			{
				return string.Format(DefaultTemplateFormat, fl.Name);
			}
			return string.Empty;
		}

		/// Searches the group key from a strings first letter
		internal static string GetIndexKey(string letter)
		{
			// Null or empty becomes #. A leading letter or digit is upper-cased, and anything else
			// maps to #: apple gives A, 9 lives gives 9, and (x) gives #.
			if (string.IsNullOrEmpty(letter))
			{
				letter = "#";
			}
			if (char.IsLetterOrDigit(letter[0]))
			{
				return letter[0].ToString().ToUpperInvariant();
			}

			return "#";
		}

		protected override void CCT()
		{
			// Enables theming, takes the initial empty text from A.IZT.U, and hooks WSJ directly;
			// this handler is separate from Subscribe, so Unsubscribe leaves it in place.
			SupportsTheme = true;

			emptyText = A.IZT.U["TableResultIndexOrder"];

			if (DataContainer != null)
			{
				DataContainer.WSJ += OnContainerDataChanged;
			}

			base.CCT();
		}

		private void OnContainerDataChanged(object state)
		{
			YW.LJ(RefreshEmptyState);
		}

		/// Returns false if items are visible
		internal bool UpdateEmptyState(IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> groups, bool isUserVisible = false)
		{
			// Null groups show the empty view only when isUserVisible is true, but still return
			// true. Zero groups or one empty group always show it.
			if (groups == null)
			{
				if (isUserVisible)
				{
					ShowEmptyView();
				}
				return true;
			}

			var arrayy = groups.ToList();
			if (arrayy.Count == 0 || (arrayy.Count == 1 && !arrayy[0].Any()))
			{
				ShowEmptyView();
				return true;
			}
			HideEmptyView();

			return false;
		}
		public bool CanBeMaster => true;
		public bool IsMaster { get { return bindingEnabled; } set { bindingEnabled = value; } }

		private void LoadMoreWorker(object state)
		{
			try
			{
				if (this.H() || gridView.abd())
				{
					return;
				}

				isLoadingMore = true;

				// Runs on a thread-pool thread and calls KKT only when the DBT container's NKT is
				// true; exceptions are logged here.
				if (DataContainer != null)
				{
					var cc = DataContainer as DBT;
					if (cc != null)
					{
						if (cc.NKT)
						{
							cc.KKT();
						}
					}
				}
				// The flag is also cleared in the finally block on every other path.
				isLoadingMore = false;
			}
			catch (Exception exception)
			{
				PET.V(exception);
			}
			finally
			{
				isLoadingMore = false;
			}
		}

		private void StyleEmptyView(TextView view)
		{
			// The empty text gets a rounded TableColor background, 14-size text and BodyColor.
			view.SetRoundedBackground(KAT.H["TableColor"], 14f);
			view.TextSize = 14f;
			view.SetTextColor(KAT.BodyColor);

			// Half the header height goes to view.N, so a 300-high header gives 150. If the header
			// has no height yet, a callback passed to HeaderView.H does the same with the height
			// at that time.
			if (!HeaderView.abd())
			{
				if (HeaderView.Height > 0)
				{
					view.N(HeaderView.Height / 2);
				}
				else
				{
					HeaderView.H(() =>
					{
						view.N(HeaderView.Height / 2);
					}, false);
				}
			}
		}

		private static void ShowView(TextView view)
		{
			// Acts only when the view is not already visible, so repeated calls do not call H(400)
			// again.
			if (view.Visibility != ViewStates.Visible)
			{
				view.Visibility = ViewStates.Visible;
				view.H(400);
			}
		}

		private static ViewStates HideView(TextView view)
		{
			return view.Visibility = ViewStates.Gone;
		}

		private void UpdateEmptyViewFromAdapter()
		{
			// Hides the empty text only when an adapter exists and has items; with no adapter yet,
			// the empty text shows.
			if (adapter != null)
			{
				if (adapter.Count > 0)
				{
					HideEmptyView();
					return;
				}
			}

			ShowEmptyView();
		}

		private void OnTableImageLoaded(Drawable image)
		{
			SetDivider(image);
		}

		private static IEnumerable<CMSListContent> GroupItems(System.Linq.IGrouping<string, CMSListContent> group)
		{
			// Copies one group into a list for BuildDefaultTemplate's SelectMany.
			return group.ToList();
		}

		private void RefreshEmptyState()
		{
			// Passes isUserVisible as true, so null ActiveData also shows the empty view.
			UpdateEmptyState(ActiveData, true);
		}
	}
}
