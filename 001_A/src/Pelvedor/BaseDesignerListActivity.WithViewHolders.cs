/*
 * An Android list activity that binds a list of items to a ListView, with optional filtering,
 * grouping into headed sections and sorting. Data is stored with SetData, and BindData then builds
 * either one ObjectAdapter or a SeparatedListAdapter holding one ObjectAdapter per group. Each
 * adapter gets two callbacks: one creates cells by making a view holder through reflection and
 * recording it, and one draws cells by filling title, subtitle and image from delegates.
 * Initialize finds the empty-state TextView and a ListView in the content view and wires click
 * handlers that read the view holder from the row's Tag. When a data task completes, BindData is
 * queued through UIManager.Execute, and OnDestroy releases view holders, handlers and the adapter.
 */
namespace Pelvedor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using global::Android.App;
    using global::Android.Content.PM;
    using global::Android.Views;
    using global::Android.Widget;

    using Java.Lang;

    /// <summary>
    /// The BaseListActivity it the base for any class that has to display a list. It has a lot of functionality already build in and is extensible. This is a duplicate of the <see cref="BaseListActivity&lt;TObject, TRoot, TViewHolder&gt;"/> java Class with the only difference being the use of C#/Mono and the resulting type changes.
    /// </summary>  
    [Activity(
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    class BaseDesignerListActivity<TObject, TRoot, TViewHolder> 
        : BaseDesignerListActivity<TRoot> 
        where TRoot : View
        where TViewHolder : Java.Lang.Object, IViewHolder<TObject>
    {
        #region Members

        /// <summary>
        /// Only SetData and the Data getter take this lock, so it covers setting and reading the ds
        /// reference itself. Other members that read ds directly, such as DidStartParsing, do not
        /// take it.
        /// </summary>
        readonly object dataLock = new object();

        /// <summary>
        /// Taken by the ListView getter and by SetListView. OnDestroy and the scroll-position
        /// methods read listview without it.
        /// </summary>
        readonly object viewLock = new object();

        /// <summary>
        /// The Data set that will be used for binding the data
        /// </summary>
        protected IList<TObject> ds;

        /// <summary>
        /// The current internal position, currently not in use.
        /// </summary>
        int currentPosition = 0;

        /// <summary>
        /// A list of all the viewholders that have been created. used to free up memory when the activity is killed.
        /// </summary>
        List<TViewHolder> viewholders = new List<TViewHolder>();

        /// <summary>
        /// The reference to the actual list view used in the list layout.
        /// </summary>
        protected global::Android.Widget.ListView listview;

        /// <summary>
        /// The instance of the list adapter. This holds the object for our list view and creates/binds the cells based on the data.
        /// </summary>
        protected ObjectAdapter<TObject> objectAdapter;

        /// <summary>
        /// Set by BindData only when grouping produces named sections. In every other case
        /// objectAdapter goes on the list, and this field keeps whatever value it had before.
        /// </summary>
        protected SeparatedListAdapter seperatedObjectAdapter;

        /// <summary>
        /// Custom viewholder type that can overwrite the default.
        /// </summary>
        protected Type viewHolderType = null;

        /// <summary>
        /// The text view that is set on the listview when there are no items available to display.
        /// </summary>
        protected TextView EmptyView;

        /// <summary>
        /// Text shown in EmptyView when the list has no rows. HideBusyView and ShowEmptyView put it
        /// back after the busy text has been shown.
        /// </summary>
        string emptyText = "Er zijn geen gegevens beschikbaar.";

        /// <summary>
        /// The setter stores the text and also pushes it to EmptyView through UIManager.Execute.
        /// The getter returns only the stored value.
        /// </summary>
        protected string EmptyText
        {
            get
            {
                return this.emptyText;
            }
            set
            {
                this.emptyText = value;
                this.SetEmptyViewText(value);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Layout resource each ObjectAdapter built in BindData uses for its rows. The
        /// parameterless constructor leaves this, HeaderLayout and HeaderLayoutTextViewId at 0.
        /// </summary>
        internal int CellLayout { get; private set; }

        /// <summary>
        /// Header layout passed to the SeparatedListAdapter, together with HeaderLayoutTextViewId,
        /// when BindData builds sections.
        /// </summary>
        internal int HeaderLayout { get; private set; }

        internal int HeaderLayoutTextViewId { get; private set; }

        /// <summary>
        /// Read by ApplyOrderBy, where it sets the direction of both the OrderBy key and the ThenBy
        /// key. It does not affect OrderGroupsBy.
        /// </summary>
        internal SortDirection SortDirection { get; set; } = SortDirection.Ascending;

        internal global::Android.Widget.ListView ListView
        {
            get
            {
                lock (this.viewLock)
                {
                    return this.listview;
                }
            }
        }

        /// <summary>
        /// Returns the same list reference that SetData stored. The lock is released before callers
        /// enumerate the list, so enumeration itself is not guarded.
        /// </summary>
        internal IList<TObject> Data
        {
            get
            {
                lock (this.dataLock)
                {
                    return this.ds;
                }
            }
        }

        /// <summary>
        /// Read by DrawCell for every row drawn. When GetTitle, GetSubtitle or GetImage is null,
        /// the matching SetTitle, SetSubTitle or SetImage call is skipped.
        /// </summary>
        public Func<TObject, string> GetTitle { get; set; }

        public Func<TObject, string> GetSubtitle { get; set; }

        public Func<TObject, string> GetImage { get; set; }

        #endregion

        #region Search & Sort

        /// <summary>
        /// Applied in BindData before grouping and ordering. When it is null, every item is kept.
        /// </summary>
        public Func<TObject, bool> Filter { get; set; }

        /// <summary>
        /// The key of each group becomes a section header. A null key is passed to AddSection as an
        /// empty string.
        /// </summary>
        public Func<TObject, string> GroupBy { get; set; }

        /// <summary>
        /// Used by ApplyOrderBy inside each section, or across all items when there is no grouping.
        /// ThenBy is used only when OrderBy is also set.
        /// </summary>
        public Func<TObject, object> OrderBy { get; set; }

        public Func<TObject, object> ThenBy { get; set; }

        /// <summary>
        /// Orders the sections by this key, always ascending, whatever SortDirection says. When it
        /// is null, groups keep the order in which their first items appear.
        /// </summary>
        public Func<IGrouping<string, TObject>, object> OrderGroupsBy { get; set; }

        /// <summary>
        /// When true, BindData builds an adapter even for an empty data list, and the flag is
        /// copied onto each plain ObjectAdapter.
        /// </summary>
        public bool OverrideIsEmpty { get; set; }

        #endregion

        #region Constructors

        public BaseDesignerListActivity() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDesignerListActivity&lt;TObject, TRoot, TViewHolder&gt;"/> class.
        ///     
        /// @param layout the main layout that should be used for this list. defaults to R.layout.layout_list
        /// @param rootId the root view id for the given layout. This is the id that will be used to identify the list and add it to the proper sliding panel should more then one be used. defaults to R.id.listContainer
        /// @param cellLayout the cell layout that should be used for this list. defaults to R.layout.layout_list_cell.xml
        /// @param headerLayout the header layout that should be used for this list. defaults to R.layout.layout_listheader.xml
        /// @param textViewResourceId the header layout textview object id. defaults to R.id.textView1
        /// </summary>
        public BaseDesignerListActivity(
            int layout = Pelvedor.Resource.Layout.layout_list,
            int rootId = Pelvedor.Resource.Id.listContainer,
            int cellLayout = Pelvedor.Resource.Layout.layout_list_cell,
            int headerLayout = Pelvedor.Resource.Layout.layout_listheader,
            int textViewResourceId = Pelvedor.Resource.Id.textView1): 
                base(
                    layout, 
                    rootId)
        {
            // The lock objects and viewholders list are created again here even though their field
            // initializers already make them.
            this.dataLock = new object();
            this.viewLock = new object();
            this.viewholders = new List<TViewHolder>();
            this.CellLayout = cellLayout;
            this.HeaderLayout = headerLayout;
            this.HeaderLayoutTextViewId = textViewResourceId;
        }

        /// <summary>
        /// Sets up layouts through the resource-based constructor first, then stores the display,
        /// filter and sort delegates. Only getTitle has no default.
        /// </summary>
        public BaseDesignerListActivity(
            Func<TObject, string> getTitle,
            Func<TObject, string> getSubTitle = null,
            Func<TObject, string> getImage = null,
            Func<TObject, string> groupBy = null,
            Func<TObject, bool> filter = null,
            Func<TObject, object> orderBy = null,
            Func<TObject, object> thenBy = null,
            int rootId = Pelvedor.Resource.Id.listContainer,
            int headerLayout = Pelvedor.Resource.Layout.layout_listheader,
            int layout = Pelvedor.Resource.Layout.layout_list,
            int cellLayout = Pelvedor.Resource.Layout.layout_list_cell,
            int textViewResourceId = Pelvedor.Resource.Id.textView1)
            : this(
                layout, 
                rootId, 
                cellLayout, 
                headerLayout, 
                textViewResourceId)
        {
            this.GetTitle = getTitle;
            this.GetSubtitle = getSubTitle;
            this.GetImage = getImage;
            this.GroupBy = groupBy;
            this.Filter = filter;
            this.OrderBy = orderBy;
            this.ThenBy = thenBy;
        }

        /// <summary>
        /// Constructor the Android runtime uses to wrap an existing Java-side instance.
        /// </summary>
        public BaseDesignerListActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion

        #region Framework

        /// <summary>
        /// EmptyView is looked up before SetListView runs, so that SetListView can attach it to the
        /// list. The stored empty text is then applied.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            lock (this.cleaupLock)
            {
                // get the instances
                EmptyView = this.FindView<TextView>(global::Android.Resource.Id.Empty);
            }

            // The using block disposes only the managed wrapper around the window's content view
            // after a ListView under it has been handed to SetListView.
            using (var windowContent = this.Window.DecorView.FindViewById(global::Android.Resource.Id.Content))
            {
                this.SetListView(windowContent.FindViewOfType<global::Android.Widget.ListView>());
            }

            this.SetEmptyViewText(this.emptyText);
        }

        protected override void SetupActionBar()
        {
            base.SetupActionBar();
        }

        /// <summary>
        /// Runs the update through UIManager.Execute under cleaupLock, and only while EmptyView is
        /// not destroyed. Any exception thrown while setting the text is swallowed, so the caller
        /// never sees a failure.
        /// </summary>
        void SetEmptyViewText(string value)
        {
            UIManager.Execute(
                () =>
                {
                    lock (this.cleaupLock)
                    {
                        try
                        {
                            this.EmptyView.NotDestroyed(v => v.SetNormalText(value));
                        }
                        catch
                        {
                        }
                    }
                });
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Each recorded view holder's view is destroyed and detached, then the list is cleared and
        /// set to null. After that, the click handlers and the adapter are released from the
        /// ListView.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (viewholders != null)
            {
                foreach (var model in viewholders)
                {
                    model.View.Destroy();
                    model.View = null;
                }

                viewholders.Clear();
                viewholders = null;
            }

            // The handlers are removed before the adapter is disposed and the list destroyed, so
            // no click event reaches this activity during teardown.
            if (!listview.IsDestroyed())
            {
                listview.ItemClick -= InternalItemClick;
                listview.ItemLongClick -= InternalItemLongClick;

                if (!(listview.Adapter as BaseAdapter).IsDisposed())
                {
                    listview.Adapter.Dispose();
                }

                listview.Destroy();
                listview = null;
            }
        }

        /// <summary>
        /// A null instance is ignored and leaves any earlier list in place. Removing each handler
        /// before adding it keeps exactly one subscription even when the same ListView is set
        /// twice.
        /// </summary>
        protected void SetListView(global::Android.Widget.ListView instance)
        {
            if (instance == null)
                return;

            lock (this.viewLock)
            {
                this.listview = instance;

                if (this.listview != null)
                {
                    this.listview.ItemClick -= this.InternalItemClick;
                    this.listview.ItemClick += this.InternalItemClick;

                    this.listview.ItemLongClick -= this.InternalItemLongClick;
                    this.listview.ItemLongClick += this.InternalItemLongClick;
                }

                //and set the empty view on the listview if we have an instance
                if (this.EmptyView != null)
                {
                    this.ListView.EmptyView = this.EmptyView;
                }
            }
        }

        /// <summary>
        /// Position of the first visible row, saved by SaveScrollPosition. Together with
        /// listViewStoredTop it is used to restore scrolling on resume and after a rebind.
        /// </summary>
        int listViewStoredIndex;

        int listViewStoredTop;

        protected override void OnResume()
        {
            base.OnResume();
            this.LoadScrollPosition();
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.SaveScrollPosition();
        }

        /// <summary>
        /// Stores the first visible row index and its top offset. For example, if row 12 is first
        /// and scrolled 40 pixels above the list's edge, this stores 12 and -40. When the list has
        /// no children, the offset is 0.
        /// </summary>
        protected void SaveScrollPosition()
        {
            if (this.listview != null)
            {
                this.listViewStoredIndex = this.listview.FirstVisiblePosition;
                var v = this.listview.GetChildAt(0);

                this.listViewStoredTop = v == null ? 0 : v.Top;
            }
        }

        /// <summary>
        /// Calls SetSelectionFromTop with the saved index and offset. With 12 and -40, row 12
        /// reappears 40 pixels above the top, so the view does not jump.
        /// </summary>
        protected void LoadScrollPosition()
        {
            if (this.listview != null)
            {
                this.ListView.SetSelectionFromTop(this.listViewStoredIndex, this.listViewStoredTop);
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Only stores the list and does not refresh the UI. BindData has to run afterwards before
        /// the new items are shown.
        /// </summary>
        protected void SetData(IList<TObject> instance)
        {
            if (instance == null)
            {
                Log.Warning("Null cannot be set as a value for the data object");
                return;
            }

            lock (this.dataLock)
            {
                this.ds = instance;
            }
        }

        /// <summary>
        /// Binds the data to the list.
        /// </summary>
        protected virtual void BindData()
        {
            // Scroll position is saved before the adapter is swapped and restored after it, so
            // that rebinding keeps the user's place.
            if (this.ListView == null || this.Data == null)
            {
                Log.Warning("There is either no active instance of the ListView or the DataSource. Please provide a valid instance of the datasource");
                return;
            }

            this.SaveScrollPosition();

            // With no items at all the adapter is removed, which lets the list show EmptyView,
            // unless OverrideIsEmpty keeps the list (and its header) in place of EmptyView.
            if (this.Data.Count > 0 || this.OverrideIsEmpty)
            {
                // Filter produces a new list. Without a filter, the original list is used
                // directly.
                var data = this.Filter == null ? this.Data : this.Data.Where(this.Filter).ToList();

                if (this.GroupBy != null)
                {
                    var sadapter = new SeparatedListAdapter(
                        this,
                        this.HeaderLayout,
                        this.InternalGetViewForHeader,
                        this.HeaderLayoutTextViewId);

                    var grouping = data.GroupBy(this.GroupBy);
                    if (this.OrderGroupsBy != null)
                    {
                        grouping = grouping.OrderBy(this.OrderGroupsBy);
                    }

                    // Sections are used only when there is more than one group, or one group with
                    // a non-empty key. For example, if every item has a null or empty key, you get
                    // one unnamed group, so the data falls through to a plain adapter with no
                    // header.
                    if (grouping.Count() > 1 || (grouping.Count() == 1 && !string.IsNullOrEmpty(grouping.First().Key)))
                    {
                        foreach (var section in grouping)
                        {
                            // Each section gets its own ObjectAdapter over its items, ordered by
                            // ApplyOrderBy, and all of them share the cell create and draw
                            // callbacks.
                            sadapter.AddSection(
                                section.Key ?? string.Empty,
                                new ObjectAdapter<TObject>(
                                    this,
                                    this.CellLayout,
                                    this.ApplyOrderBy(section).ToList(),
                                    this.InternalDrawCell,
                                    this.InternalCreateCell),
                                1);

                        }

                        this.seperatedObjectAdapter = sadapter;

                        this.ListView.Adapter = this.seperatedObjectAdapter;
                    }
                    else
                    {
                        this.objectAdapter = new ObjectAdapter<TObject>(
                            this,
                            this.CellLayout,
                            this.ApplyOrderBy(data).ToList(),
                            this.InternalDrawCell,
                            this.InternalCreateCell);
                        // Only the plain adapters receive OverrideIsEmpty. Section adapters are
                        // built without it.
                        this.objectAdapter.OverrideIsEmpty = this.OverrideIsEmpty;

                        this.ListView.Adapter = this.objectAdapter;
                    }
                }
                else
                {
                    this.objectAdapter = new ObjectAdapter<TObject>(
                        this,
                        this.CellLayout,
                        this.ApplyOrderBy(data).ToList(),
                        this.InternalDrawCell,
                        this.InternalCreateCell);
                    this.objectAdapter.OverrideIsEmpty = this.OverrideIsEmpty;

                    this.ListView.Adapter = this.objectAdapter;
                }
            }
            else
            {
                // Removing the adapter lets the ListView show the EmptyView that SetListView
                // attached.
                this.ListView.Adapter = null;
            }

            this.LoadScrollPosition();
        }

        /// <summary>
        /// Header callback for SeparatedListAdapter. A view that is not a BaseView is wrapped by
        /// BaseView.GetInstance before subclasses style it in GetViewForHeader, and the wrapped
        /// view is what gets returned.
        /// </summary>
        View InternalGetViewForHeader(View instance)
        {
            var view = instance as BaseView;
            if(view == null)
            {
                instance = view = BaseView.GetInstance(instance);
            }

            this.GetViewForHeader(view);

            return view;
        }


        protected virtual void GetViewForHeader(BaseView instance)
        {
        }

        /// <summary>
        /// Returns the input unchanged when OrderBy is null. Otherwise it sorts by OrderBy, then by
        /// ThenBy, both in SortDirection. For example, with Descending, items keyed (1,a), (2,b),
        /// (2,c) come out as (2,c), (2,b), (1,a).
        /// </summary>
        IEnumerable<TObject> ApplyOrderBy(IEnumerable<TObject> data)
        {
            if (this.OrderBy != null)
            {
                switch (this.SortDirection)
                {
                    case SortDirection.Ascending:
                        if (this.ThenBy != null)
                        {
                            return data.OrderBy(this.OrderBy).ThenBy(this.ThenBy);
                        }
                        else
                        {
                            return data.OrderBy(this.OrderBy);
                        }

                    case SortDirection.Descending:
                        if (this.ThenBy != null)
                        {
                            return data.OrderByDescending(this.OrderBy).ThenByDescending(this.ThenBy);
                        }
                        else
                        {
                            return data.OrderByDescending(this.OrderBy);
                        }
                }
            }

            return data;
        }

        /// <summary>
        /// Called once for each newly created row view. It looks for a constructor on
        /// viewHolderType, or on TViewHolder when that is null, first one taking BaseView and then
        /// one taking View. The holder it builds is stored in the view's Tag.
        /// </summary>
        void InternalCreateCell(ref View instance)
        {
            var view = instance as BaseView;
            if(view == null)
            {
                instance = view = BaseView.GetInstance(instance);               
            }

            // create the viewholder instance
            ConstructorInfo info = null;
            if(this.viewHolderType != null)
            {
                info = this.viewHolderType.GetConstructor(new[] { typeof(BaseView) });
            }
            else
            {
                info = typeof(TViewHolder).GetConstructor(new[] { typeof(BaseView) });
            }

            if (info != null)
            {
                // add it to the viewholder
                view.Tag = (TViewHolder)info.Invoke(new[] { view });
            }
            else
            {
                if(this.viewHolderType != null)
                {
                    info = this.viewHolderType.GetConstructor(new[] { typeof(View) });
                }
                else
                {
                    info = typeof(TViewHolder).GetConstructor(new[] { typeof(View) });
                }

                if (info != null)
                {
                    // add it to the viewholder
                    view.Tag = (TViewHolder)info.Invoke(new[] { view });
                }
            }

            // Every created holder is recorded so that OnDestroy can destroy its view later.
            // CreateCell runs only when a holder was actually stored in Tag.
            this.viewholders.Add((TViewHolder)view.Tag);

            if (view.Tag != null)
            {
                this.CreateCell((TViewHolder)view.Tag);
            }
        }

        /// <summary>
        /// The holder must implement IApplyDesignerTheme, otherwise this cast throws. Overrides
        /// that skip the base call also skip the theme.
        /// </summary>
        protected virtual void CreateCell(TViewHolder view)
        {
            ((IApplyDesignerTheme)view).ApplyDesignerTheme();
        }

        /// <summary>
        /// Called for each row bind. It puts the item on the holder held in Tag, then hands off to
        /// DrawCell. When Tag holds no holder, an error is logged and the row is left as it was.
        /// </summary>
        void InternalDrawCell(int position, View instance, TObject item)
        {
            var view = instance as BaseView;
            if (view == null)
            {
                instance = view = BaseView.GetInstance(instance);
            }

            var viewholder = view.Tag as TViewHolder;
            if (viewholder == null)
            {
                Log.Error("Viewholder not set");
                return;
            }

            viewholder.DataObject = item;
            this.DrawCell(position, viewholder, item);
        }

        protected virtual void DrawCell(int position, TViewHolder view, TObject item)
        {
            if (this.GetTitle != null)
            {
                view.SetTitle(this.GetTitle(item));
            }

            if (this.GetSubtitle != null)
            {
                view.SetSubTitle(this.GetSubtitle(item));
            }

            if(this.GetImage != null)
            {
                view.SetImage(this.GetImage(item));
            }
        }

        #endregion

        #region Cell Logic

        /// <summary>
        /// Resolves the holder from the clicked row's Tag and passes it to ItemClick. Rows without
        /// a holder, such as section headers, only log a warning.
        /// </summary>
        void InternalItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var viewholder = e.View.Tag as TViewHolder;
            if(viewholder == null)
            {
                Log.Warning("Unable to cast the object to a view holder");
                return;
            }

            this.ItemClick(viewholder);
        }

        void InternalItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var viewholder = e.View.Tag as TViewHolder;
            if (viewholder == null)
            {
                Log.Warning("Unable to cast the object to a view holder");
                return;
            }

            this.ItemLongClick(viewholder);
        }

        protected virtual void ItemClick(TViewHolder view) { }

        protected virtual void ItemLongClick(TViewHolder view) { }

        #endregion

        #region Viewstates

        /// <summary>
        /// Puts the stored EmptyText back into EmptyView.
        /// </summary>
        void ShowEmptyView()
        {
            this.SetEmptyViewText(this.EmptyText);
        }

        /// <summary>
        /// Shows the action bar progress indicator through UIManager.Execute and swaps the empty
        /// text for a loading message. HideBusyView reverses both steps.
        /// </summary>
        void ShowBusyView()
        {
            UIManager.Execute(
                () =>
                {
                    lock (this.cleaupLock)
                    {
                        if (this.actionbar != null)
                        {
                            this.actionbar.ShowProgressBar();
                        }
                    }
                });
            
            this.SetEmptyViewText("Bezig met het ophalen van de gegevens.");
        }

        void HideBusyView()
        {
            UIManager.Execute(
                () =>
                {
                    lock (this.cleaupLock)
                    {
                        if (this.actionbar != null)
                        {
                            this.actionbar.HideProgressBar();
                        }
                    }
                });

            this.SetEmptyViewText(this.EmptyText);
        }

        #endregion

        /// <summary>
        /// The busy state is shown only while there is no data yet, so a refresh over an existing
        /// list does not replace it with the loading text.
        /// </summary>
        protected virtual void DidStartParsing()
        {
            if (ds == null || ds.Count == 0)
            {
                ShowBusyView();
            }
        }

        /// <summary>
        /// Same rule as DidStartParsing: the busy view appears only when ds is null or empty.
        /// </summary>
        protected virtual void UpdateDidStart()
        {
            if(ds == null || ds.Count == 0)
            {
                ShowBusyView();
            }
        }


        #region Designer Theme

        public override void ApplyDesignerTheme()
        {
            base.ApplyDesignerTheme();
        }

        #endregion

        #region Data Download

        public override void DataTaskStarted()
        {
            base.DataTaskStarted();
        }

        /// <summary>
        /// Busy indicators are hidden first, and then BindData is queued through UIManager.Execute.
        /// The list is refreshed from whatever SetData last stored.
        /// </summary>
        public override void DataTaskCompleted()
        {
            base.DataTaskCompleted();

            this.HideBusyView();

            //when this happens, we populate the data in the list.
            UIManager.Execute(
                () =>
                {
                    this.BindData();
                });
        }

        #endregion
    }
}
