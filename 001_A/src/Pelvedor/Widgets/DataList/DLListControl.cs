/*
 * Shows grouped list items in a grid-backed list with section headers, an optional letter index
 * scroller, pull-to-refresh, an optional featured-items slider as the list header, and an
 * empty-state message. OnCreateView inflates the layout and builds the helper objects. OnAttach
 * and OnShow subscribe to the data container's update events, and OnShow then binds whatever data
 * is active. BindData runs on the UI thread and reuses one SectionsAdapter whose per-group
 * ObjectAdapters call CreateCell and DrawCell to attach a view holder to each row view. Drawing
 * the adapter's last position queues a background load of more data, and OnDestroyView tears down
 * everything bound to the view.
 */
namespace Pelvedor.Widgets.DataList
{

    #region Usings

    using global::Android.App;
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.OS;
    using Environment = Pelvedor.Environment;
    using global::Android.Support.V4.View;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.Components.Adapters;
    using Pelvedor.Components.Views;
    using Pelvedor.Controls;
    using Pelvedor.DataModel;
    using Pelvedor.Helpers.ListView;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using static global::Android.Widget.AdapterView;
    using Log = System.Log;
    using Math = System.Math;
    using Views = global::Android.Views.View;

    #endregion Usings

    /// <summary>
    /// Acts as a split-view master and keeps a view holder for each cell view created by CreateCell
    /// in the viewholders list.
    /// </summary>
    internal class DLListControl : DLControl, ISplitMaster, ILayoutTemplateControl
    {
        #region Fields

        private IEnumerable<IGrouping<string, CMSListContent>> _displayedData;
        private List<DWTemplateViewHolder> viewholders;
        private TextView emptyView;
        /// <summary>
        /// Assigned in OnCreateView and set back to null in OnDestroyView, so most members check
        /// IsDestroyed on it before use.
        /// </summary>
        protected AdvancedGridView dataView;
        private IndexScroller _indexScroller;
        /// <summary>
        /// Serialises HandleDataChanged; a caller that waits longer than one second gives up
        /// instead of binding.
        /// </summary>
        private Mutex mut;
        private SectionsAdapter sectionsAdapter;
        /// <summary>
        /// The container whose events are currently subscribed, so Wire and Unwire can be called
        /// repeatedly without subscribing twice or unsubscribing from the wrong container.
        /// </summary>
        private DLDataContainer _wiredContainer;
        private LayoutTemplate _headerLayout;
        private LayoutTemplate _footerLayout;
        private Views _headerView;
        private PullToRefreshHandler _pullToRefreshHandler;
        /// <summary>
        /// These three colours are resolved lazily in DrawCell; a field still holding
        /// default(Color) counts as not yet resolved, so a style colour equal to that value is
        /// looked up again on every draw.
        /// </summary>
        private Color _defaultBackgroundColor;
        private Color _alternateBackgroundColor;
        private Color _pressedBackgroundColor;
        /// <summary>
        /// Guards ContinueLazyLoading so only one background load is queued at a time.
        /// </summary>
        private bool _loading;
        private ItemSlider<CMSListContent> _featuredItems;
        /// <summary>
        /// Parsed featured-items template, loaded once by CreateTemplateView and reused for every
        /// slide.
        /// </summary>
        private LayoutDefinition _layoutDef;

        #endregion Fields

        #region Props

        public Views TopImage { get; set; }

        /// <summary>
        /// Resolution order: an existing slider wins; otherwise, with featured items disabled, the
        /// explicitly set header (or the HeaderLayout root) is used and TopImage is the fallback;
        /// with them enabled, GetFeaturedItems builds the slider. Reading this property can
        /// therefore create the slider as a side effect. The setter only writes _headerView, so a
        /// value set while a slider exists or featured items are enabled is not returned.
        /// </summary>
        public Views HeaderView
        {
            get
            {
                Views header = _featuredItems;

                if (header is null)
                {
                    if (!this.IsFeaturedItemsEnabled)
                    {
                        header = this._headerView ?? TopImage;
                    }
                    else
                    {
                        header = this.GetFeaturedItems();
                    }
                }

                return header;
            }

            set
            {
                _headerView = value;
            }
        }

        internal LayoutTemplate HeaderLayout
        {
            get
            {
                return _headerLayout;
            }
            set
            {
                this._headerLayout = value;

                // A null layout keeps whatever header view was set before.
                if (value != null)
                {
                    this._headerView = value.VisualRoot;
                }
            }
        }

        internal LayoutTemplate FooterLayout
        {
            get
            {
                return _footerLayout;
            }
            set
            {
                _footerLayout = value;
            }
        }

        internal override DLDataContainer DataContainer
        {
            get
            {
                return base.DataContainer;
            }
        }

        #endregion Props

        #region Ctor/Dtor

        public DLListControl()
        {
            this.mut = new Mutex();
            this.viewholders = new List<DWTemplateViewHolder>();
        }

        internal DLListControl(DLDataContainer dataContainer, Style style)
            : base(dataContainer, style)
        {
            this.mut = new Mutex();
            this.viewholders = new List<DWTemplateViewHolder>();
        }

        internal DLListControl(DLDataContainer dataContainer, LayoutTemplate headerLayout, LayoutTemplate footerLayout)
            : base(0, dataContainer)
        {
            this.mut = new Mutex();
            this.viewholders = new List<DWTemplateViewHolder>();
            this.HeaderLayout = headerLayout;
            this.FooterLayout = footerLayout;
        }

        public DLListControl(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner)
            : base(ptr, owner)
        {
        }

        #endregion Ctor/Dtor

        #region Fragment

        public override Views OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated view is not returned directly; the pull-to-refresh handler wraps it and
            // its Layout is what the fragment shows.
            var ret = inflater.Inflate(Resource.Layout.control_datalist, container, false);
            this.dataView = ret.FindViewById<AdvancedGridView>(Resource.Id.CellListView);
            this.emptyView = ret.FindViewById<TextView>(global::Android.Resource.Id.Empty);
            this.InitEmptyView();
            this.UpdateEmptyView();
            this.dataView.ItemClick += this.SelectItem;

            // Long-click deletion is hooked up only if the delegate is already set when the view
            // is created; setting it later takes effect only after the view is rebuilt.
            if (this.DeleteItemDelegate != null)
            {
                this.dataView.ItemLongClick += this.InternalItemLongClick;
            }

            var layoutFooter = ret.FindViewById<LinearLayout>(Resource.Id.datalist_footer);

            if (!layoutFooter.IsDestroyed() && this._footerLayout != null)
            {
                // The footer root is detached from any earlier parent first, because Android
                // refuses to add a view that still has one. The layout params are match-parent
                // width (-1) and wrap-content height (-2).
                layoutFooter.AddView(this._footerLayout.VisualRoot.RemoveFromParent(), new LinearLayout.LayoutParams(-1, -2));
            }

            if (this.IsIndexerEnabled)
            {
                // The scroller is added to the grid's parent so it overlays the list; it exists
                // only if the indexer was enabled at creation, and BindData later decides whether
                // it is visible.
                this._indexScroller = new IndexScroller(container.Context, this.dataView);
                this.dataView.GetParent().AddView(this._indexScroller);
            }

            this._pullToRefreshHandler = new PullToRefreshHandler(ret, this.dataView, this.PullToRefreshHandler, this.DataContainer.ApplicationItem.Style);

            // Runs after dataView is assigned, since ApplyTheme sets up dividers on it.
            this.ApplyTheme();

            return this._pullToRefreshHandler.Layout;
        }

        public override void OnShow()
        {
            // Subscribing before the data is read means an update that finishes after InitData
            // still reaches the control.
            this.WireEventHandlers();
            base.OnShow();
            this.InitData();

            if (this._featuredItems != null)
            {
                // Pairs with the Pause in OnHide and in GetFeaturedItems, so the slider only runs
                // while the control is shown.
                this._featuredItems.Resume();
            }
        }

        public override void OnHide()
        {
            this.UnwireEventHandlers();

            if (this._featuredItems != null)
            {
                this._featuredItems.Pause();
            }

            base.OnHide();
        }

        private void InternalItemLongClick(object sender, ItemLongClickEventArgs e)
        {
            try
            {
                // The item is taken from the pressed cell itself, so section headers and the list
                // header resolve to no item. Any failure is caught and logged.
                var vh = e.View.Tag as DWTemplateViewHolder;
                var content = vh != null ? vh.DataObject : null;

                // Both delegates are required: without CanDeleteItemDelegate nothing is deleted
                // even when DeleteItemDelegate is set.
                if (content != null
                    && this.CanDeleteItemDelegate != null
                    && this.CanDeleteItemDelegate(content))
                {
                    this.DeleteItemDelegate(content);
                }
            }
            catch (Exception ex)
            {
                ex.Debug();
            }
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // WireEventHandlers returns early when the same container is already wired, so calling
            // it here and in OnShow subscribes only once.
            this.WireEventHandlers();
        }

        public override void OnDetach()
        {
            this.UnwireEventHandlers();
            base.OnDetach();
        }

        private void DestroyFeaturedItems()
        {
            // The header is detached from the adapter before the slider is destroyed, so the
            // adapter no longer holds the slider's view.
            if (sectionsAdapter != null && sectionsAdapter.Header != null)
            {
                sectionsAdapter.Header.RemoveFromParent();
                sectionsAdapter.Header = null;
            }

            if (this._featuredItems != null)
            {
                this._featuredItems.Destroy();
                this._featuredItems = null;
            }
        }

        public override void OnDestroyView()
        {
            // Events are unsubscribed first so that a late container event does not touch views
            // that are being torn down below.
            this.UnwireEventHandlers();
            this.DestroyFeaturedItems();
            this._displayedData = null;

            if (this._indexScroller != null)
            {
                this._indexScroller.Destroy();
                this._indexScroller = null;
            }

            if (this._pullToRefreshHandler != null)
            {
                this._pullToRefreshHandler.Destroy();
                this._pullToRefreshHandler = null;
            }

            if (this.sectionsAdapter != null)
            {
                this.sectionsAdapter.Dispose();
                this.sectionsAdapter = null;
            }

            // The grid's click handler is removed and the grid destroyed only while it is still
            // alive.
            if (!this.dataView.IsDisposed())
            {
                this.dataView.ItemClick -= this.SelectItem;
                this.dataView.Destroy();
                this.dataView = null;
            }

            this.emptyView = null;
            base.OnDestroyView();
        }

        #endregion Fragment


        #region Empty Methods

        /// <summary>
        /// Data counts as empty when it is null, has no groups, or has a single group with no
        /// items; for example one group with key "" and zero items shows the empty view. While a
        /// DLDataSource is still updating, neither the empty view nor any binding happens here, and
        /// the update events take over. A container that is not a DLDataSource shows the empty view
        /// straight away whenever there is no data.
        /// </summary>
        private void InitData()
        {
            var ds = this.DataContainer as DLDataSource;

            var data = ActiveData;
            if (data == null || data.Count() == 0 || (data.Count() == 1 && data.First().Count() == 0))
            {
                if (ds == null || !ds.IsUpdating)
                {
                    ShowEmptyView();
                    return;
                }
            }
            else
            {
                BindData(data);
            }
        }

        /// <summary>
        /// The view is passed by ref so the caller gets the BaseView wrapper when the original view
        /// was not one. A LayoutDefinition takes precedence over the Template string, and when no
        /// application item is available the current application item from AppData supplies the
        /// style.
        /// </summary>
        private void CreateCell(ref Views instance)
        {
            var baseView = instance as BaseView;

            if (baseView == null)
            {
                instance = baseView = BaseView.GetInstance(instance);
            }

            var app = IsApplicationItemAvailable() ? DataContainer.ApplicationItem : AppData.CurrentItem;

            DWTemplateViewHolder viewholder = new DWTemplateViewHolder(baseView, app.Style);

            if (this.LayoutDefinition != null)
            {
                viewholder.SetItemTemplate(this.LayoutDefinition);
            }
            else
            {
                viewholder.SetItemTemplate(this.Template);
            }

            // The view holder is stored in the view's tag; DrawCell, SelectItem and
            // InternalItemLongClick read it back from there.
            baseView.Tag = viewholder;
            this.viewholders.Add(viewholder);
            viewholder.ApplyTheme();
        }

        private void DrawCell(int position, Views instance, CMSListContent item)
        {
            var baseView = instance as BaseView;

            if (!(instance is BaseView))
            {
                instance = baseView = BaseView.GetInstance(instance);
            }

            var vh = baseView.Tag as DWTemplateViewHolder;

            // A view that did not go through CreateCell has no holder, so it is logged and left
            // undrawn.
            if (vh == null)
            {
                Log.Error("Viewholder not set");
                return;
            }

            if (vh.View.IsDestroyed())
            {
                return;
            }

            // Rows alternate per grid row, not per cell. With Columns = 2, position % 4 < 2 marks
            // positions 0 and 1 (and 4, 5) for the alternate colour and 2, 3 for the default; with
            // Columns = 1, even positions get the alternate colour.
            bool oddRow = position % (Columns * 2) < Columns;

            if (this._pressedBackgroundColor == default(Color))
            {
                // Pressed cells use CellSelectionColor when the style defines it, otherwise the
                // body colour at 35% alpha.
                _pressedBackgroundColor = Style.HasColor("CellSelectionColor")
                    ? Style.Colors["CellSelectionColor"]
                    : Style.BodyColor.FromAlpha(.35F);
            }

            if (oddRow && this._alternateBackgroundColor == default(Color))
            {
                // The style is asked for CellAlternatingBackgroundColor with CellBackgroundColor
                // passed as a second key.
                this._alternateBackgroundColor = Style.Colors["CellAlternatingBackgroundColor", "CellBackgroundColor"];
            }

            if (!oddRow && this._defaultBackgroundColor == default(Color))
            {
                this._defaultBackgroundColor = Style.Colors["CellBackgroundColor"];
            }

            // A new state drawable is built for every draw, so colour changes in the cached fields
            // apply at the next draw.
            vh.View.SetBackgroundDrawable(oddRow
                ? GetCellBackground(_alternateBackgroundColor, this._pressedBackgroundColor)
                : GetCellBackground(_defaultBackgroundColor, this._pressedBackgroundColor));

            // The bound item lives on the holder so click and long-click handlers can read it from
            // the pressed view.
            vh.DataObject = item;
            this.AnimateCell(instance, position);

            // Drawing the adapter's last position triggers the next page load; position 0 is
            // excluded, so a list with a single cell does not trigger a load from drawing.
            if (position != 0 && this.sectionsAdapter != null && this.sectionsAdapter.LastPosition == position)
            {
                this.ContinueLazyLoading();
            }
        }

        HashSet<int> _animatedCells = new HashSet<int>();

        /// <summary>
        /// -1 marks the column count as not yet computed by the Columns getter.
        /// </summary>
        int columns = -1;

        private void ContinueLazyLoading()
        {
            // Returns early when the control or grid is gone, a load is already pending, or the
            // container cannot load more data.
            if (this.IsDisposed() || this.dataView.IsDestroyed() || this._loading || this.DataContainer == null || !(this.DataContainer is ICanLoadMoreData))
            {
                return;
            }
            // The flag is set before queueing, so further draws of the last cell do not queue more
            // loads while one is pending. It is cleared once the load ends, also after an
            // exception or an early return.
            this._loading = true;

            // The load runs on a thread-pool thread so LoadMoreData does not block the UI thread;
            // the control state is checked again there because it may have changed since queueing.
            ThreadPool.QueueUserWorkItem((_) =>
            {
                try
                {
                    if (this.IsDisposed() || this.dataView.IsDestroyed())
                    {
                        return;
                    }

                    this._loading = true;

                    if (this.DataContainer != null)
                    {
                        var l = this.DataContainer as ICanLoadMoreData;

                        // HasMoreData is checked in the worker, so reaching the end of a fully
                        // loaded list queues a worker that does nothing.
                        if (l != null && l.HasMoreData)
                        {
                            l.LoadMoreData();
                        }
                    }

                    this._loading = false;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
                finally
                {
                    this._loading = false;
                }
            });
        }

        /// <summary>
        /// StateListDrawable uses the first entry whose states match, so focused or pressed shows
        /// the pressed colour, and the last entry, whose negated attributes mean neither pressed
        /// nor focused, shows the normal colour.
        /// </summary>
        private Drawable GetCellBackground(Color normalColor, Color pressedColor)
        {
            var _normal = new ColorDrawable(normalColor);
            var _ativ = new ColorDrawable(pressedColor);
            var stateListDrawable = new StateListDrawable();

            stateListDrawable.AddState(new[] { global::Android.Resource.Attribute.StateFocused }, _ativ);
            stateListDrawable.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, _ativ);
            stateListDrawable.AddState(new[] { -global::Android.Resource.Attribute.StatePressed, -global::Android.Resource.Attribute.StateFocused }, _normal);

            return stateListDrawable;
        }

        private void AnimateCell(Views view, int position)
        {
        }

        private void SelectItem(object sender, ItemClickEventArgs e)
        {
            // Only views built by CreateCell carry a view holder; section header views built by
            // InternalGetViewForHeader get none, so clicking them only logs a warning.
            var vh = e.View.Tag as DWTemplateViewHolder;

            if (vh == null)
            {
                Log.Warning("Unable to cast the object to a view holder");
                return;
            }

            // ItemSelected may be unset, in which case the click is ignored.
            this.ItemSelected?.Invoke(vh.DataObject);
        }

        #region Empty View Stuff

        /// <summary>
        /// Styles the empty message with a rounded cell-coloured background and 14-size text, and
        /// pushes it down by half the header height; for a 300 px header the top margin is 150.
        /// Reading HeaderView here can create the featured-items slider.
        /// </summary>
        private void InitEmptyView()
        {
            this.emptyView.NotDestroyed(ev =>
            {
                ev.SetRoundedBackground(this.Style.Colors["CellBackgroundColor"], 14);

                ev.TextSize = 14;
                ev.SetTextColor(Style.BodyColor);

                if (!this.HeaderView.IsDestroyed())
                {
                    if (this.HeaderView.Height > 0)
                    {
                        ev.SetMarginTop(this.HeaderView.Height / 2);
                    }
                    else
                    {
                        // A header with zero height has not been laid out yet, so the margin is
                        // computed again once layout runs.
                        this.HeaderView.OnLayout(() =>
                        {
                            if (this.IsDisposed() || this.HeaderView.IsDestroyed() || ev.IsDestroyed())
                            {
                                return;
                            }

                            int newMargin = this.HeaderView.Height / 2;

                            // Skipping an unchanged margin avoids an extra invalidate and layout
                            // pass on every header layout.
                            if (newMargin == ev.GetMarginTop())
                            {
                                return;
                            }

                            ev.SetMarginTop(newMargin);
                            ev.Invalidate();

                            // A new layout is requested only while the message is visible; a
                            // hidden view picks up the margin when it is shown.
                            if (ev.Visibility == ViewStates.Visible)
                            {
                                ev.RequestLayout();
                            }
                        });
                    }
                }
            });
        }

        protected virtual void ShowEmptyView()
        {
            UIManager.CheckRunningOnUI(false);

            this.emptyView.NotDestroyed(ev =>
            {
                // The fade-in only runs on a change from hidden to visible, so repeated calls do
                // not restart the animation.
                if (ev.Visibility != ViewStates.Visible)
                {
                    ev.Visibility = ViewStates.Visible;
                    ev.FadeIn(400);
                }
            });
        }

        protected virtual void HideEmptyView()
        {
            UIManager.CheckRunningOnUI(false);

            this.emptyView.NotDestroyed(ev => ev.Visibility = ViewStates.Gone);
        }

        private void SetEmptyViewText(string value)
        {
            if (this.IsDisposed())
            {
                return;
            }

            // The text change goes through UIManager.Execute, as the view updates raised by
            // container events do.
            UIManager.Execute(() =>
            {
                this.emptyView.NotDestroyed(v => v.SetNormalText(value));
            });
        }

        #endregion Empty View Stuff

        #endregion Empty Methods

        #region Methods

        /// <summary>
        /// Does nothing if the current container is already wired, including when both are null.
        /// Otherwise the old container's handlers are removed before the new one is subscribed; for
        /// example, a container replaced between OnHide and OnShow loses its old subscriptions
        /// here.
        /// </summary>
        protected void WireEventHandlers()
        {
            if (this._wiredContainer == this.DataContainer)
            {
                return;
            }

            this.UnwireEventHandlers();

            if (this.DataContainer != null)
            {
                var dc = this.DataContainer;
                this._wiredContainer = dc;

                dc.DidStartParsing += this.HandleDataSourceDidStartParsing;
                dc.DidStartUpdating += this.HandleDataSourceDidStartUpdating;
                dc.UpdateCompleted += this.HandleDataSourceUpdateCompleted;
                dc.UpdateFailed += this.HandleDataSourceUpdateFailed;
            }
        }

        protected void UnwireEventHandlers()
        {
            if (this._wiredContainer == null)
            {
                return;
            }

            // The field is cleared before unsubscribing, so a repeated call returns at the null
            // check.
            var dc = this._wiredContainer;
            this._wiredContainer = null;

            dc.DidStartParsing -= this.HandleDataSourceDidStartParsing;
            dc.DidStartUpdating -= this.HandleDataSourceDidStartUpdating;
            dc.UpdateCompleted -= this.HandleDataSourceUpdateCompleted;
            dc.UpdateFailed -= this.HandleDataSourceUpdateFailed;
        }

        /// <summary>
        /// Given to SectionsAdapter as the factory for section header views; a plain view is
        /// wrapped in a BaseView before styling.
        /// </summary>
        private global::Android.Views.View InternalGetViewForHeader(global::Android.Views.View instance)
        {
            Arg.NotNull("instance", instance);

            if (!(instance is BaseView))
            {
                instance = BaseView.GetInstance(instance);
            }

            var v = (BaseView)instance;

            this.GetViewForHeader(v);

            return v;
        }

        protected void GetViewForHeader(BaseView instance)
        {
            Arg.NotNull("instance", instance);

            // Header colours are applied only when theming is on: top divider and text in the
            // title colour, background in BackgroundColor, text at 14 sp.
            if (this.SupportsTheme)
            {
                instance.FindView<View>(Resource.Id.pelvedor_control_header_divider_top).SetBackgroundColor(this.Style.TitleColor);
                instance.FindView<LinearLayout>(Resource.Id.list_section_header_backgroudn).SetBackgroundColor(this.Style.Colors["BackgroundColor"]);
                var txtHeader = instance.FindView<TextView>(Resource.Id.txtHeader);
                txtHeader.SetTextColor(this.Style.TitleColor);
                txtHeader.SetTextSize(ComplexUnitType.Sp, 14);
            }
        }

        /// <summary>
        /// A new slider is built only when the current one is reported destroyed and the control
        /// itself is not disposed; otherwise the existing one is returned. Its interval comes from
        /// the style value TopImageTransitionDuration with 8000 as the default.
        /// </summary>
        protected ItemSlider<CMSListContent> GetFeaturedItems()
        {
            if (this._featuredItems.IsDestroyed())
            {
                if (this.IsDisposed())
                {
                    return null;
                }

                this._featuredItems = new ItemSlider<CMSListContent>(this);
                this._featuredItems.TimerInterval = this.Style.GetValueAsInt("TopImageTransitionDuration", 8000);
                this._featuredItems.OnView = this.CreateTemplateView;
                this._featuredItems.OnClick = this.ItemSelected;

                // One template, bound to the first group of the active data, is built only to
                // measure the slider height at the grid's inner width; for a 1080 px grid with 16
                // px padding on each side it is measured at 1048.
                var template = LayoutManager.BuildView(LayoutTemplate.LoadDefinition(FeaturedItemsTemplate), Activity, null, Style, this);
                if (this.ActiveData != null)
                {
                    template.DataBind(this.ActiveData.FirstOrDefault(), true);
                }

                int height = template.VisualRoot.MeasureHeight(this.dataView.MeasuredWidth - this.dataView.PaddingLeft - this.dataView.PaddingRight);
                this._featuredItems.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
            }

            // A slider handed out while the control is hidden stays paused until OnShow resumes
            // it.
            if (!IsShown)
                this._featuredItems.Pause();

            return this._featuredItems;
        }

        /// <summary>
        /// Builds a fresh view for each slide from the cached definition and binds it to that
        /// slide's item.
        /// </summary>
        private View CreateTemplateView(int position, CMSListContent item)
        {
            if (this._layoutDef == null)
            {
                this._layoutDef = LayoutTemplate.LoadDefinition(FeaturedItemsTemplate);
            }

            var template = LayoutManager.BuildView(_layoutDef, Activity, null, Style, this);

            template.DataBind(item, false);
            return template.VisualRoot;
        }

        /// <summary>
        /// The method is async void, so errors are caught inside and callers such as
        /// HandleDataChanged continue before the UI work has run. Data arriving while the control
        /// is hidden is dropped here and bound on the next OnShow through InitData.
        /// </summary>
        private async void BindData(IEnumerable<IGrouping<string, CMSListContent>> data)
        {
            Arg.NotNull("data", data);

            if (this.IsDisposed() || this.Activity == null || !this.IsShown)
            {
                return;
            }

            try
            {
                await UIManager.RunOnUiThreadAsync(() =>
                {
                    // The same checks run again on the UI thread, since the fragment may have been
                    // hidden or its view destroyed before the callback ran.
                    if (this.IsDisposed() || this.Activity == null || this.dataView.IsDestroyed() || !this.IsShown)
                    {
                        return;
                    }

                    this._pullToRefreshHandler.Loading = false;
                    // Pull-to-refresh is enabled only if the container can refresh and a refresh
                    // callback exists.
                    this._pullToRefreshHandler.Enabled = this.DataContainer.CanRefresh && this.PullToRefreshHandler != null;

                    this._displayedData = data;

                    var adapter = this.sectionsAdapter;

                    this.dataView.SetNumColumns(this.Columns);

                    if (data.Count() == 0 || (data.Count() == 1 && data.First().Count() == 0))
                    {
                        this.ShowEmptyView();
                    }
                    else
                    {
                        this.HideEmptyView();
                    }

                    // The adapter is created once and reused across binds, so existing sections
                    // and their adapters can be updated in place.
                    if (adapter == null)
                    {
                        adapter = new SectionsAdapter(this.Activity, Resource.Layout.list_details_section_header, this.InternalGetViewForHeader, Resource.Id.txtHeader, 1);
                    }

                    adapter.Columns = this.Columns;
                    adapter.Container = this.dataView;
                    // Section headers appear only with two or more groups; a single group shows
                    // its items without a header.
                    adapter.DisplaySectionHeaders = data.Count() < 2 ? false : true;
                    this.AddListHeader(adapter);
                    this.AddListFooter(adapter);

                    var sections = new List<string>();

                    var sectionAdapters = new Dictionary<string, IAdapter>();
                    ObjectAdapter<CMSListContent> oa;
                    int itemCount = 0;
                    // Each group gets its own ObjectAdapter keyed by its name, with a null key
                    // treated as "". An adapter already registered for that key is reused with its
                    // elements replaced. Two groups with the same key add the key twice to
                    // sections, while sectionAdapters keeps the later group's adapter.
                    foreach (var cellItem in data.ToList())
                    {
                        var key = string.IsNullOrEmpty(cellItem.Key) ? "" : cellItem.Key;
                        sections.Add(key);
                        oa = adapter.GetAdapter(key) as ObjectAdapter<CMSListContent>;

                        if (oa != null)
                        {
                            oa.Elements = cellItem.ToList();
                        }
                        else
                        {
                            oa = new ObjectAdapter<CMSListContent>(this.Activity, Resource.Layout.listitem, cellItem.ToList(), this.DrawCell, this.CreateCell);
                        }
                        sectionAdapters[key] = oa;

                        itemCount += cellItem.Count();
                    }

                    // Sections missing from the new data are removed with true, then the remaining
                    // sections are cleared with false and re-added below, so the section order
                    // follows the new data.
                    if (adapter.Sections != null)
                    {
                        foreach (var section in adapter.Sections.Where(i => !sections.Contains(i)).ToList())
                        {
                            adapter.RemoveSection(section, true);
                        }
                        adapter.ClearSections(false);
                    }

                    foreach (var section in sections)
                    {
                        adapter.AddSection(section, sectionAdapters[section]);
                    }

                    int chars = adapter.Sections.NotNull(c => c.Count);

                    // The index shows when enabled, there are at least two sections and either at
                    // least 8 sections or at least 16 items; for example 3 sections with 20 items
                    // show it, 3 sections with 10 items do not.
                    if (this.IsIndexerEnabled && chars > 1 && (chars >= 8 || itemCount >= 16))
                    {
                        if (!this._indexScroller.IsDestroyed())
                        {
                            this._indexScroller.Visibility = ViewStates.Visible;
                            this._indexScroller.Show();
                        }

                        // Index entries are the distinct first characters of the section names as
                        // produced by GetIndexerValueForHeader, so "Apple" and "avocado" share
                        // "A".
                        adapter.Indexes = adapter.Sections.Select(s => GetIndexerValueForHeader(s)).Distinct().ToArray();
                    }
                    else
                    {
                        this._indexScroller.NotDestroyed(scroller => scroller.Visibility = ViewStates.Gone);
                    }

                    adapter?.NotifyDataSetChanged();
                    this.sectionsAdapter = adapter;

                    // The adapter is assigned only the first time or when it changes; later binds
                    // rely on NotifyDataSetChanged above.
                    if (this.dataView.Adapter != adapter)
                    {
                        this.dataView.Adapter = adapter;
                    }

                    if (this.IsIndexerEnabled && this._indexScroller != null && this._indexScroller.Visibility == ViewStates.Visible)
                    {
                        this._indexScroller.SetAdapter(adapter);
                    }

                    // With global parallax, a parallax top image scrolls with the grid.
                    if (Theme.HasGlobalParallax)
                    {
                        (this.TopImage as ParallaxImageView).NotDestroyed(i => i.ScrollView = this.dataView);
                    }

                    // The slider gets the current featured items and is hidden when there are
                    // none.
                    if (this._featuredItems != null)
                    {
                        var items = this.FeaturedItemsList;
                        this._featuredItems.SetContent(items, this);
                        this._featuredItems.SetVisible(items.Count > 0);
                    }
                }).ConfigureAwait(false);
            }
            catch (ThreadAbortException) { }
            catch (Exception exception)
            {
                Log.Error("DataList: Error binding data: {0}", exception.ToString());
            }
        }

        private void AddListHeader(SectionsAdapter adapter)
        {
            // Reading HeaderView may build the featured-items slider; with no header the adapter's
            // current header is left as it is.
            var val = this.HeaderView;

            if (val != null)
            {
                adapter.Header = val;
            }
        }

        private void AddListFooter(SectionsAdapter adapter)
        {
        }

        private void ShowMessage(string msg)
        {
            // Setting EmptyViewText also pushes the text to the view before it is shown.
            UIManager.Execute(() =>
            {
                this.EmptyViewText = msg;
                this.ShowEmptyView();
            });
        }

        #region Event Handler

        /// <summary>
        /// While the container updates, pull-to-refresh is disabled and the empty message hidden;
        /// parsing is handled the same way.
        /// </summary>
        private void HandleDataSourceDidStartUpdating()
        {
            if (this._pullToRefreshHandler != null)
            {
                this._pullToRefreshHandler.Enabled = false;
            }

            UIManager.Execute(() => this.HideEmptyView());
        }

        private void HandleDataSourceDidStartParsing()
        {
            if (this._pullToRefreshHandler != null)
            {
                this._pullToRefreshHandler.Enabled = false;
            }

            UIManager.Execute(() => this.HideEmptyView());
        }

        /// <summary>
        /// After a failure, refresh is enabled again and the empty message appears only when the
        /// adapter has no rows, so data that is already shown stays visible.
        /// </summary>
        private void HandleDataSourceUpdateFailed(object ex)
        {
            if (this._pullToRefreshHandler != null)
            {
                this._pullToRefreshHandler.Enabled = true;
                this._pullToRefreshHandler.Loading = false;
            }

            UIManager.Execute(() =>
            {
                if (this.sectionsAdapter != null && this.sectionsAdapter.Count > 0)
                {
                    this.HideEmptyView();
                }
                else
                {
                    this.ShowEmptyView();
                }
            });
        }

        private void HandleDataSourceUpdateCompleted()
        {
            if (this._pullToRefreshHandler != null)
            {
                this._pullToRefreshHandler.Enabled = true;
                this._pullToRefreshHandler.Loading = false;
            }

            // Whether the container holds data is read on the calling thread, before the UI work
            // is queued.
            bool hasData = false;
            if (this.DataContainer != null)
            {
                hasData = this.DataContainer.CMSList.Any();
            }

            UIManager.Execute(() =>
            {
                if (hasData || (this.sectionsAdapter != null && this.sectionsAdapter.Count > 0))
                {
                    this.HideEmptyView();
                }
                else
                {
                    this.ShowEmptyView();
                }
            });
        }

        #endregion Event Handler

        protected override void SetupControl()
        {
        }

        /// <summary>
        /// A change that cannot get the mutex within one second is logged and dropped. The
        /// container cache is cleared before binding, and the mutex is released once BindData has
        /// queued its UI work, not when that work finishes. Because a Mutex belongs to the thread
        /// that acquired it, every return path releases it on the same thread.
        /// </summary>
        protected override void HandleDataChanged()
        {
            if (!this.mut.WaitOne(1000))
            {
                Log.Debug("Failed to obtain mutex");
                return;
            }

            var cData = this.ActiveData;

            if (cData == null)
            {
                this.mut.ReleaseMutex();
                return;
            }
            this.DataContainer.ClearCache();

            BindData(cData);

            this.mut.ReleaseMutex();
        }

        internal override void CleanUp()
        {
        }

        /// <summary>
        /// Used as the callback of DrawableCache; a drawable that is already disposed leaves the
        /// grid with no divider by setting its height to 0.
        /// </summary>
        private void InitDivider(Drawable divider)
        {
            if (this.dataView.IsDestroyed())
            {
                return;
            }

            if (!divider.IsDisposed())
            {
                this.dataView.Divider = divider;

                // The separator colour is applied only when it is not fully transparent.
                if (Color.GetAlphaComponent(Style.Colors["CellSeperatorColor"]) > 0)
                {
                    this.dataView.DividerColor = Style.Colors["CellSeperatorColor"];
                }
            }
            else
            {
                this.dataView.DividerHeight = 0;
            }
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Dividers are set up only for themed single-column lists. A separator image from the
            // style is loaded through the cache with InitDivider as callback; without one, the
            // built-in separator is used if the separator colour is visible.
            if (this.SupportsTheme && !this.dataView.IsDestroyed() && Columns <= 1)
            {
                var boxCell = Style.Images["CellSeperatorImage"];

                if (!string.IsNullOrEmpty(boxCell))
                {
                    DrawableCache.LoadDrawable(this.dataView, boxCell, InitDivider, null, CacheMode.Persistent);
                }
                else if (Color.GetAlphaComponent(this.Style.Colors["CellSeperatorColor"]) > 0)
                {
                    this.InitDivider(ImageUtils.GetResourceDrawable(Resource.Drawable.datalist_separator));
                }
            }
        }

        #endregion Methods


        #region Properties

        public IControlDataBinding Binding { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// Computed once from the application item's Columns value, clamped to at least 1. In
        /// multi-column zoom mode the phone column count gets that value and the tablet count gets
        /// one more, and the larger value is what the getter returns: "2" gives PhoneColumns 2,
        /// TabletColumns 3 and a result of 3. The inner read of Columns does not recurse because
        /// the field is no longer negative by then. Without an application item the field stays -1
        /// and is computed again on the next read.
        /// </summary>
        internal int Columns
        {
            get
            {
                if (this.columns < 0)
                {
                    var app = this.DataContainer != null ? this.DataContainer.ApplicationItem : null;
                    if (app != null)
                    {
                        this.columns = Math.Max(MitaDex.Global.DBInt(app["Columns"]), 1);

                        if (app.ZoomOptions != null && app.ZoomOptions.Settings == DWGuiZoomMode.MultiColumn)
                        {
                            app.ZoomOptions.PhoneColumns = Columns;
                            columns++;
                            app.ZoomOptions.TabletColumns = Columns;
                        }
                    }
                }

                return this.columns;
            }

            set
            {
                if (this.columns != value)
                {
                    this.columns = value;
                }
            }
        }

        internal bool IsIndexerEnabled { get; set; }

        internal string EmptyViewText
        {
            get
            {
                return this.emptyViewText;
            }
            set
            {
                this.emptyViewText = value;
                // The setter also pushes the new text to the empty view.
                this.UpdateEmptyView();
            }
        }

        public Action<CMSListContent> DeleteItemDelegate { get; set; }

        public Func<CMSListContent, bool> CanDeleteItemDelegate { get; set; }

        internal bool SupportsTheme { get; set; }

        internal LayoutDefinition LayoutDefinition { get; set; }

        /// <summary>
        /// Resolution order: a cached template, then the application item's value named by
        /// TemplatePropertyName, where a non-empty value with the "_Tablet" suffix wins on tablets.
        /// A blank result falls back to a default template built once from the best title field.
        /// When that default is itself blank it is built again on every read.
        /// </summary>
        internal string Template
        {
            get
            {
                if (string.IsNullOrEmpty(template))
                {
                    template = this.DataContainer.ApplicationItem[this.TemplatePropertyName];

                    if (AppData.IsTablet)
                    {
                        var tmpTemplate = this.DataContainer.ApplicationItem[this.TemplatePropertyName + "_Tablet"];

                        if (!string.IsNullOrEmpty(tmpTemplate))
                        {
                            template = tmpTemplate;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(template))
                {
                    if (string.IsNullOrWhiteSpace(this.defaultTemplate))
                    {
                        this.defaultTemplate = GetDefaultItemTemplate();
                    }

                    if (!string.IsNullOrWhiteSpace(this.defaultTemplate))
                    {
                        return this.defaultTemplate;
                    }
                }

                return template;
            }

            set
            {
                if (this.template != value)
                {
                    this.template = value;
                }
            }
        }

        /// <summary>
        /// Format template whose {0} becomes the name of the chosen title field: a vertical
        /// container with one full-width label at least 44 high.
        /// </summary>
        internal const string DefaultTemplate = @"<container direction=""vertical"">   <label data-field=""{0}"" margin=""5"" height=""wrap_content"" min-height=""44"" width=""fill_parent""></label></container>";
        private string template;
        private string defaultTemplate;
        private string emptyViewText;
        private bool masterMode;

        internal string FeaturedItemsTemplate
        {
            get
            {
                if (!IsApplicationItemAvailable())
                {
                    return null;
                }
                return this.DataContainer.ApplicationItem["FeaturedItemsTemplate"];
            }
        }

        internal bool IsFeaturedItemsEnabled
        {
            get
            {
                if (!IsApplicationItemAvailable())
                {
                    return false;
                }
                return MitaDex.Global.DBBool(this.DataContainer.ApplicationItem["EnableFeaturedItems"]);
            }
        }

        /// <summary>
        /// Falls back to 5 when the application item's FeaturedItemsCount value does not parse, and
        /// to 0 without an application item.
        /// </summary>
        internal int FeaturedItemsCount
        {
            get
            {
                if (!IsApplicationItemAvailable())
                {
                    return 0;
                }
                return Validation.TryParsIntDefault(this.DataContainer.ApplicationItem["FeaturedItemsCount"], 5);
            }
        }

        IAMFilter _featuredItemsFilter;
        /// <summary>
        /// The parsed filter is cached after the first successful parse; an empty expression
        /// returns null without caching, so it is read again on the next access.
        /// </summary>
        internal IAMFilter FeaturedItemsFilter
        {
            get
            {
                if (this._featuredItemsFilter == null && IsApplicationItemAvailable())
                {
                    string expression = this.DataContainer.ApplicationItem["FeaturedItemsFilter"];

                    if (string.IsNullOrEmpty(expression))
                    {
                        return null;
                    }

                    return this._featuredItemsFilter = AMFilterParser.Parse(this.DataContainer.CMSList, expression);
                }

                return this._featuredItemsFilter;
            }
        }

        /// <summary>
        /// Takes the first FeaturedItemsCount items of the ungrouped result, filtering first when a
        /// filter exists; with a count of 5 and a filter that matches 3 items, 3 are returned.
        /// Without a container or an ungrouped result this returns null.
        /// </summary>
        internal List<CMSListContent> FeaturedItemsList
        {
            get
            {
                if (this.DataContainer != null && this.DataContainer.UnGroupedResult != null)
                {
                    var filter = this.FeaturedItemsFilter;

                    return filter == null
                        ? this.DataContainer.UnGroupedResult.Take(this.FeaturedItemsCount).ToList()
                        : this.DataContainer.UnGroupedResult.Where(filter.Function).Take(this.FeaturedItemsCount).ToList();
                }

                return null;
            }
        }

        internal string TemplatePropertyName { get; set; }

        internal float Padding { get; set; }

        internal override Environment.DataListView ViewType
        {
            get { return Environment.DataListView.List; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds the default cell template from the title field chosen for the container's
        /// collection and the items currently shown, and returns an empty string when there is no
        /// collection or no suitable field.
        /// </summary>
        private string GetDefaultItemTemplate()
        {
            var cmsCollection = DataContainer.CMSList;

            if (cmsCollection == null)
            {
                return string.Empty;
            }

            List<CMSListContent> dataItems = null;

            if (ActiveData != null)
            {
                dataItems = ActiveData.SelectMany(group => group.ToList()).ToList();
            }

            var bestTitleField = GetBestDefaultTitleField(cmsCollection, dataItems);

            return bestTitleField != null ? string.Format(DefaultTemplate, bestTitleField.Name) : string.Empty;
        }

        /// <summary>
        /// Maps a section name to its index letter: "apple" gives "A", "3D" gives "3", and an empty
        /// name or one starting with a symbol gives "#".
        /// </summary>
        internal static string GetIndexerValueForHeader(string header)
        {
            if (string.IsNullOrEmpty(header))
            {
                header = "#";
            }

            return char.IsLetterOrDigit(header[0]) ? header[0].ToString().ToUpperInvariant() : "#";
        }

        /// <summary>
        /// Theming is on by default and the empty message gets its localised default text. The
        /// UpdateFailed subscription here is made directly on the container, separately from
        /// WireEventHandlers.
        /// </summary>
        protected override void Initialize()
        {
            this.SupportsTheme = true;
            this.emptyViewText = L.S["We couldn't get any data..."];

            if (this.DataContainer != null)
            {
                this.DataContainer.UpdateFailed += DataContainerUpdateFailed;
            }

            base.Initialize();
        }

        private void DataContainerUpdateFailed(object ex)
        {
            // Runs on the UI path and shows the empty message even when there is no active data at
            // all.
            UIManager.Execute(() => this.UpdateAndShowEmptyView(this.ActiveData, shouldShowEmptyOnNullValue: true));
        }

        /// <summary>
        /// Returns true when the empty state applies: null data (shown only when
        /// shouldShowEmptyOnNullValue is set), no groups, or a single group without items.
        /// Otherwise it hides the message and returns false.
        /// </summary>
        internal bool UpdateAndShowEmptyView(IEnumerable<IGrouping<string, CMSListContent>> data, bool shouldShowEmptyOnNullValue = false)
        {
            if (data == null)
            {
                if (shouldShowEmptyOnNullValue)
                {
                    this.ShowEmptyView();
                }

                return true;
            }

            var dataList = data.ToList();

            if (dataList.Count == 0 || (dataList.Count == 1 && !dataList[0].Any()))
            {
                this.ShowEmptyView();
                return true;
            }

            this.HideEmptyView();
            return false;
        }

        #endregion Methods

        #region ISplitView Implementation

        /// <summary>
        /// Gets a value indicating whether this instance can be master.
        /// </summary>
        /// <value><c>true</c> if this instance can be master; otherwise, <c>false</c>.</value>
        public bool CanBeMaster { get { return true; } }

        /// <summary>
        /// Only stores the flag; nothing else in the class reads it.
        /// </summary>
        public bool IsMaster
        {
            get { return this.masterMode; }

            set { this.masterMode = value; }
        }

        #endregion ISplitView Implementation

        /// <summary>
        /// Re-applies the current empty-state text to the view through SetEmptyViewText.
        /// </summary>
        private void UpdateEmptyView()
        {
            this.SetEmptyViewText(EmptyViewText);
        }
    }
}
