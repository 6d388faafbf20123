/*
 * Flattens a list of named sections, each backed by its own adapter, into one grid-shaped run of
 * positions for a list or grid view, with an optional global header and footer and optional
 * per-section header rows. Each section takes a whole number of rows of Columns cells: one header
 * row when DisplaySectionHeaders is on, then its items padded with invisible filler cells to
 * complete the last row. GetItem, GetItemViewType and GetView each walk the sections in order,
 * subtracting each section's size until the position falls inside one, then pass the local index
 * to that section's adapter. Items, view types, cell and row heights and the total count are
 * cached per position and stay valid only until ClearCache, which NotifyDataSetChanged runs first.
 * With more than one column, row heights are evened out by raising each cell's minimum height to
 * the tallest cell seen in its row.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Pelvedor.Components.Adapters
{
    internal class SectionsAdapter : BaseAdapter, ISectionIndexer
    {
        //just like a nested adapter made of several adaptes
        //group of sections with each section added its own adapter
        internal enum ViewTypes
        {
            SectionContent,
            Empty,
            SectionHeader,
            GlobalHeader,
            GlobalFooter
        }

        /// <summary>
        /// IsEnabled reports false for any position whose view type is in this list: filler cells
        /// and all header and footer cells.
        /// </summary>
        private readonly int[] DisabledViewTypes = new int[] { (int)ViewTypes.Empty, (int)ViewTypes.SectionHeader, (int)ViewTypes.GlobalHeader, (int)ViewTypes.GlobalFooter };

        /// <summary>
        /// Holds every per-position cache plus the section-to-adapter map and the index strings,
        /// shared by all the lookups below.
        /// </summary>
        private SectionsAdapterData _data;
        

        /// <summary>
        /// Lets a caller replace or wrap the view made for a section header before it is put inside
        /// a HeaderLayout.
        /// </summary>
        internal delegate View GetHeaderViewDelegate(View input);

        private GetHeaderViewDelegate _sectionHeaderHandler = null;

        private ObjectAdapter<string> _sectionHeadersAdapter = null;


        /// <summary>
        /// Weak references, so the adapter does not by itself keep the context or the container
        /// view alive.
        /// </summary>
        private WeakReference<Context> _context;
        private WeakReference<View> _container;
        /// <summary>
        /// _headerResourceId is the layout used for section header cells; _textViewResourceId is
        /// the id of the TextView inside it that shows the section name.
        /// </summary>
        private int _headerResourceId;
        private int _textViewResourceId;
        private int _columns;

        internal View Container
        {
            get => _container.GetTarget();
            set => _container = _container.SetTargetOrCreate(value);
        }

        /// <summary>
        /// Inner width of the container: the larger of its laid-out and measured widths, falling
        /// back to the window width before the container has been sized, minus horizontal padding.
        /// Returns 0 if the container is destroyed or reading it throws. The full-width header,
        /// footer and section header frames measure against this.
        /// </summary>
        internal int ContainerWidth
        {
            get
            {
                try
                {
                    View container = Container;

                    if (!container.IsDestroyed())
                    {
                        int width = Math.Max(container.Width, container.MeasuredWidth);

                        if (width <= 0)
                            width = Theme.GetWindowDimensions().Width;

                        return width - container.PaddingLeft - container.PaddingRight;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Could not determine container width: {0}", ex);
                }

                return 0;
            }
        }

        /// <summary>
        /// Width each grid cell is measured at when its height must be computed; integer division,
        /// so 1000 px over 3 columns gives 333.
        /// </summary>
        internal int ColumnWidth => ContainerWidth / Columns;

        internal int Columns
        {
            get => _columns;

            // Clamped to at least 1, since positions are divided and taken modulo by Columns
            // throughout.
            set => _columns = Math.Max(value, 1);
        }

        // Number properties
        int _count = -1;
        /// <summary>
        /// Computed once and cached until reset to -1: the sum of section sizes, plus a full row
        /// for the global header and a single slot for the footer. Example: Columns 3, header and
        /// footer set, section headers shown, one section of 4 items gives a section size of 3 + 6
        /// = 9, so Count is 9 + 3 + 1 = 13.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_count == -1)
                    _count = _data.Adapters.Values.Sum(adapter => GetSectionSize(adapter)) + // grid content size
                        (Header == null ? 0 : Columns) + //header
                        (Footer == null ? 0 : 1); //footer

                return _count;
            }
        }

        /// <summary>
        /// Starts from Count, removes the filler cells padding the last section's final row, then
        /// one slot for the header, then converts to a zero-based index. With the example above: 4
        /// % 3 = 1, so 13 − 2 = 11, minus 1 for the header is 10, giving 9, the slot of the fourth
        /// item.
        /// </summary>
        public int LastPosition
        {
            get
            {
                int count = Count; //pick the count as basis to calc the last position

                int totalAmountRemainder;
                //account for columns compacted in the last row
                if (count > 0 && Columns > 1 &&
                    (totalAmountRemainder = _data.Adapters.Last().Value.Count % Columns) > 0 &&
                    totalAmountRemainder < Columns)
                {
                    count = count - (Columns - totalAmountRemainder);
                }

                //correct for header if set
                if (Header != null)
                    count--;

                return Math.Max(0, count - 1);
            }
        }

        /// <summary>
        /// One view type per ViewTypes member; Android expects every type returned by
        /// GetItemViewType to be below this count, so content types passed to AddSection should
        /// stay within that range.
        /// </summary>
        public override int ViewTypeCount => Enum.GetNames(typeof(ViewTypes)).Length;

        internal View Header { get; set; }

        internal View Footer { get; set; }

        /// <summary>
        /// A header alone keeps the adapter from reporting itself empty.
        /// </summary>
        public override bool IsEmpty => base.IsEmpty && Header == null;

        internal bool DisplaySectionHeaders { get; set; }

        /// <summary>
        /// Section names in display order, read from the element list of the lazily created header
        /// adapter.
        /// </summary>
        internal IList<string> Sections => _sectionHeadersAdapter.NotNull(a => a.Elements);

        /// <summary>
        /// Created on first use; its DrawSectionHeader and CreateSectionHeader callbacks turn each
        /// section name into a titled HeaderLayout cell.
        /// </summary>
        private ObjectAdapter<string> SectionHeadersAdapter
        {
            get
            {
                if (_sectionHeadersAdapter == null)
                    _sectionHeadersAdapter =
                        new ObjectAdapter<string>(_context.GetTarget(), _headerResourceId, null, DrawSectionHeader, CreateSectionHeader)
                        { Elements = new List<string>() };
                return _sectionHeadersAdapter;
            }
        }


        public SectionsAdapter(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) { }

        /// <summary>
        /// Columns goes through the property, so a value below 1 becomes 1; section headers are
        /// shown by default.
        /// </summary>
        public SectionsAdapter(Context context, int resHeader, GetHeaderViewDelegate createHeaderHandler = null, int textViewResourceId = Resource.Id.SeparatorTitleId, int columns = 1)
        {
            _context = new WeakReference<Context>(context);
            Columns = columns;
            _data = new SectionsAdapterData();

            _headerResourceId = resHeader;
            _textViewResourceId = textViewResourceId;
            _sectionHeaderHandler = createHeaderHandler;
            DisplaySectionHeaders = true;
        }

        /// <summary>
        /// Full-width wrapper for a section header view that also exposes the header's title text.
        /// </summary>
        internal class HeaderLayout : FixedWidthFrameLayout
        {
            internal int TitleResourceId { get; set; }

            private WeakReference<TextView> _titleViewRef;

            /// <summary>
            /// Looks the title TextView up by TitleResourceId until one is found, then keeps only a
            /// weak reference to it; returns null when no id was given or the wrapped view is
            /// destroyed.
            /// </summary>
            internal TextView TitleView
            {
                get
                {
                    if (_titleViewRef == null)
                    {
                        if (TitleResourceId <= 0 || View.IsDestroyed())
                            return null;
                        TextView v = View.FindViewById<TextView>(TitleResourceId);
                        if (!v.IsDestroyed())
                            _titleViewRef = new WeakReference<TextView>(v);
                        else
                            Log.Debug("Title view not found for header cell");
                    }
                    return _titleViewRef.GetTarget().NotDestroyed();
                }
            }

            internal string Title
            {
                get => TitleView.NotDestroyed(tv => tv.Text);
                set => TitleView.NotDestroyed(tv => tv.Text = value);
            }

            public HeaderLayout(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
            {
            }

            public HeaderLayout(View view, Func<int> widthDelegate, int titleResourceId = -1) : base(view, widthDelegate)
            {
                TitleResourceId = titleResourceId;
            }
        }

        /// <summary>
        /// Frame hosting one child view that measures itself at the width from its delegate instead
        /// of the width the grid offers, so a single cell can span the container.
        /// </summary>
        internal class FixedWidthFrameLayout : FrameLayout
        {
            private Func<int> _widthDelegate;
            private WeakReference<View> _viewRef;
            private ViewStates _visibility;

            internal virtual View View
            {
                get => _viewRef.GetTarget();
                // A destroyed view is treated as null; changing the view removes the previous
                // child before the new one is added, so the frame holds one child at most.
                set
                {
                    if (this.IsDestroyed()) return;
                    if (value.IsDestroyed()) value = null;

                    View oldView = View;
                    if (oldView != value)
                    {
                        if (oldView != null)
                            RemoveAllViews();
                        _viewRef = _viewRef.SetTargetOrCreate(value);
                        value?.AddTo(this);
                    }
                }
            }

            /// <summary>
            /// Keeps its own copy of the last visibility set, which the getter returns.
            /// </summary>
            public override ViewStates Visibility
            {
                get => _visibility;
                set
                {
                    _visibility = value;
                    base.Visibility = value;
                }
            }

            public FixedWidthFrameLayout(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) { }
            public FixedWidthFrameLayout(View view, Func<int> widthDelegate) : base(view.Context)
            {
                _widthDelegate = widthDelegate;
                View = view.NotDestroyed();
            }

            /// <summary>
            /// Keeps the mode of the incoming width spec but replaces its size with the delegate's
            /// width. If a frame that already has a laid-out height measures to zero, its current
            /// height is kept so it does not collapse. Errors are logged and swallowed.
            /// </summary>
            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                try
                {
                    if (this.IsDestroyed())
                    {
                        SetMeasuredDimension(0, 0);
                        return;
                    }

                    base.OnMeasure(MeasureSpec.MakeMeasureSpec(_widthDelegate.Dispatch(), MeasureSpec.GetMode(widthMeasureSpec)), heightMeasureSpec);

                    if (!View.IsDestroyed())
                    {
                        int height = Height;
                        if (height != 0 && MeasuredHeight == 0)
                            SetMeasuredDimension(Width, height);
                    }
                }
                catch (Exception ex)
                {
                    ex.Debug("Error measuring FixedWidthFrameLayout");
                }
            }

            /// <summary>
            /// Detaches the wrapped child before the native frame is released.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    RemoveAllViews();
                base.Dispose(disposing);
            }
        }


        /// <summary>
        /// Called by the header adapter when it needs a new cell: the inflated view, or whatever
        /// _sectionHeaderHandler returns for it, is wrapped in a HeaderLayout sized to
        /// ContainerWidth.
        /// </summary>
        private void CreateSectionHeader(ref View view)
        {
            view = new HeaderLayout(_sectionHeaderHandler == null ? view : _sectionHeaderHandler(view),
                () => ContainerWidth, _textViewResourceId);

        }

        /// <summary>
        /// Binds a section name to a header cell by setting its title.
        /// </summary>
        private void DrawSectionHeader(int position, View view, string element)
        {
            (view as HeaderLayout).NotDestroyed(h => h.Title = element);
        }

        /// <summary>
        /// Caches are cleared at once on the calling thread, so lookups made before the posted
        /// notification runs already recompute; the header adapter is notified before this one, and
        /// the disposal check guards the delayed action.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            ClearCache();

            // Screws up scrolling when called outside of main thread
            UIManager.Execute(() =>
            {
                if (!this.IsDisposed())
                {
                    SectionHeadersAdapter.NotifyDataSetChanged();
                    base.NotifyDataSetChanged();
                }
            });
        }

        /// <summary>
        /// Drops only position-based caches; sections, adapters and index strings survive, and
        /// javaIndexes is rebuilt from indexes by GetSections.
        /// </summary>
        internal void ClearCache()
        {
            _count = -1;
            _data.RowHeights.Clear();
            _data.CellHeights.Clear();
            _data.Views.Clear();
            _data.Items.Clear();
            _data.ViewTypes.Clear();
            _data.SectionPositions.Clear();
            _data.javaIndexes = null;
        }

        /// <summary>
        /// Resets to no sections, header or footer; section adapters are dropped without being
        /// disposed.
        /// </summary>
        public void Clear()
        {
            ClearCache();
            ClearSections();
            Header = null;
            Footer = null;
        }

        /// <summary>
        /// Removes all sections, their adapters and the index strings; adapters are disposed only
        /// when disposeAdapters is true.
        /// </summary>
        internal void ClearSections(bool disposeAdapters = false)
        {
            if (disposeAdapters)
            {
                foreach (var pair in _data.Adapters)
                {
                    pair.Value.NotNull(a => a.Dispose());
                }
            }
            Sections.Clear();
            _data.Adapters.Clear();
            _data.AdapterContentTypes.Clear();
            _data.ViewTypes.Clear();
            _data.SectionPositions.Clear();
            _data.indexes = null;
            _data.javaIndexes = null;
            _count = -1;
        }

        /// <summary>
        /// Adding under an existing name keeps the section's original place in the order but swaps
        /// its adapter, disposing the old one unless it is the same instance. contentType is what
        /// GetItemViewType reports for this adapter's items. Count and the other caches are not
        /// reset here, so ClearCache or NotifyDataSetChanged has to follow.
        /// </summary>
        public void AddSection(string section, IAdapter adapter, int contentType = (int)ViewTypes.SectionContent)
        {
            IAdapter appendage = _data.Adapters.GetOrDefault(section);
            if (appendage != null && appendage != adapter)
                appendage.Dispose();

            SectionHeadersAdapter.Elements.AddUnique(section);
            _data.Adapters[section] = adapter;
            _data.AdapterContentTypes[adapter] = contentType;
        }

        /// <summary>
        /// The section's adapter is disposed unless disposeAdapter is false; caches are left
        /// untouched.
        /// </summary>
        public void RemoveSection(string section, bool disposeAdapter = true)
        {
            Sections.Remove(section);

            if (_data.Adapters.ContainsKey(section))
            {
                _data.Adapters.TryRemove(section, out var adapter);
                if (adapter != null)
                {
                    _data.AdapterContentTypes.TryRemove(adapter, out var contentType);
                    if (disposeAdapter)
                        adapter.Dispose();
                }
            }
        }

        /// <summary>
        /// Fast-scroll index labels, matched by prefix against section names in
        /// GetPositionForSection.
        /// </summary>
        public string[] Indexes
        {
            get => _data.indexes;
            set => _data.indexes = value;
        }

        public IAdapter GetAdapter(string section)
        {
            return _data.Adapters.GetOrDefault(section);
        }

        /// <summary>
        /// Returns null for the footer, the global header row, section header padding and filler
        /// cells, and the section name for a section header slot. The Items cache is keyed by the
        /// unshifted position and consulted only after the header and footer tests. Example with
        /// Columns 3, a global header and section headers: position 6 minus 3 for the header is 3,
        /// past the 3-slot section header row, so local index 3 − 3 = 0 is the section's first
        /// item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            int pos = position;

            if (Footer != null && position == Count - 1) //footer
                return null;
            if (Header != null)
            {
                if (position < Columns)
                    return null;

                position -= Columns;
            }

            if (_data.Items.TryGetValue(pos, out Java.Lang.Object OutValue))
                return OutValue;

            int total = Sections.Count;
            for (int i = 0; i < total; i++)
            {
                var section = Sections[i];
                if (DisplaySectionHeaders)
                {
                    if (position == 0) //header's position
                        return _data.Items.AddAndReturn(pos, (Java.Lang.Object)section);
                    if (position < Columns)
                        return _data.Items.AddAndReturn(pos, null);
                }

                IAdapter adapter = _data.Adapters[section];
                int size = GetSectionSize(adapter);

                if (position < size)
                {
                    int ptn = DisplaySectionHeaders ? position - Columns : position;
                    return _data.Items.AddAndReturn(pos, ptn < adapter.Count ? adapter.GetItem(ptn) : null);
                }
                else
                    position -= size;
            }
            return null;
        }

        /// <summary>
        /// Slots a section takes: its item count rounded up to a full row, plus one header row when
        /// section headers are shown; a null adapter counts as one row. Example: 4 items in 3
        /// columns gives 6 slots, or 9 with a header row; 0 items gives just the header row.
        /// </summary>
        private int GetSectionSize(IAdapter adapter)
        {
            if (adapter == null)
                return Columns;

            int rows = adapter.Count;
            int modulus = rows % Columns;
            int total = (rows / Columns + (modulus > 0 ? 1 : 0)) * Columns;

            return !DisplaySectionHeaders ? total : Columns + total;
        }

        /// <summary>
        /// Mirrors the position walk in GetItem. Returns -1 when there are no sections or the
        /// position lies past them, which Android treats as a view to leave out of recycling;
        /// results are cached per position.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (Sections == null || Sections.Count == 0)
                return -1;

            if (_data.ViewTypes.TryGetValue(position, out int outValue))
                return outValue;

            int pos = position;

            if (Footer != null && position == Count - 1) //footer
                return _data.ViewTypes.AddAndReturn(pos, (int)ViewTypes.GlobalFooter);
            if (Header != null)
            {
                if (position == 0) //header
                    return _data.ViewTypes.AddAndReturn(pos, (int)ViewTypes.GlobalHeader);
                if (position < Columns)
                    return _data.ViewTypes.AddAndReturn(pos, (int)ViewTypes.Empty);

                position -= Columns;
            }

            int total = Sections.Count;
            for (int i = 0; i < total; i++)
            {
                var section = Sections[i];
                if (DisplaySectionHeaders)
                {
                    if (position == 0) //header's position
                        return _data.ViewTypes.AddAndReturn(pos, (int)ViewTypes.SectionHeader);
                    if (position < Columns)
                        return _data.ViewTypes.AddAndReturn(pos, (int)ViewTypes.Empty);
                }

                IAdapter adapter = _data.Adapters[section];
                int size = GetSectionSize(adapter);
                if (position < size)
                {
                    int ptn = DisplaySectionHeaders ? position - Columns : position;
                    return _data.ViewTypes.AddAndReturn(pos, ptn < adapter.Count ? _data.AdapterContentTypes[adapter] : (int)ViewTypes.Empty);
                }
                else
                    position -= size;
            }
            return -1;
        }


        /// <summary>
        /// False so the list view asks IsEnabled for each position, letting headers and filler
        /// cells be unselectable.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            return GetItemViewType(position).In(DisabledViewTypes) ? false : true;
        }

        /// <summary>
        /// Height recorded for the row containing position, or 0 when none is known yet.
        /// </summary>
        private int GetRowHeight(int position)
        {
            int numRow = position / Columns;
            return _data.RowHeights.GetOrDefault(numRow);
        }

        /// <summary>
        /// Tries the view's laid-out height, then a fixed layout height, then a measurement at
        /// ColumnWidth with unbounded height; only positive results are cached.
        /// </summary>
        private int GetCellHeight(int position, View view)
        {
            // Check that we don't already know the height
            int height = _data.CellHeights.GetOrDefault(position);
            if (height > 0)
                return height;

            try
            {
                if (!view.IsDestroyed())
                {
                    // We just set all the cells on one row to the higher row height
                    if (view.Height > 0)
                        height = view.Height;
                    else if (view.LayoutParameters != null && view.LayoutParameters.Height > 0)
                        height = view.LayoutParameters.Height;
                    else
                    {
                        // Minimum height is zeroed during the measurement because HandleHeight may
                        // already have raised it to the row height, which would report the row's
                        // height instead of the cell's own; it is restored afterwards.
                        var minHeight = view.MinimumHeight;
                        view.SetMinimumHeight(0);
                        view.Measure(View.MeasureSpec.MakeMeasureSpec(ColumnWidth, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                        height = view.MeasuredHeight;
                        view.SetMinimumHeight(minHeight);
                    }

                    if (height > 0)
                        _data.CellHeights[position] = height;
                    else
                        Log.Debug("View height unavailable");
                }
                else
                {
                    Log.Debug("Cannot calc the cell height of a destroyed View");
                }
            }
            catch (Java.Lang.NoSuchMethodError) { }

            return height;
        }

        /// <summary>
        /// Folds one cell's height into its row's maximum and returns the new row height; for a
        /// destroyed view the stored row height is returned unchanged.
        /// </summary>
        private int RegisterHeight(int idx, View view)
        {
            int height = 0;
            try
            {
                if (!view.IsDestroyed())
                {
                    int numRow = idx / Columns;
                    int cell = GetCellHeight(idx, view);
                    int max = _data.RowHeights.GetOrDefault(numRow);

                    height = Math.Max(cell, max);
                    _data.RowHeights[numRow] = height;
                }
                else
                {
                    height = GetRowHeight(idx);
                    Log.Debug("Cannot register the height of a destroyed View");
                }
            }
            catch (Java.Lang.NoSuchMethodError) { }
            return height;
        }

        /// <summary>
        /// Gives the cell the row's height as its minimum and remembers the view by position. When
        /// this cell makes an already-measured row taller, earlier cells in the row are raised too.
        /// Example: Columns 3, position 7 is in row 2 starting at 6; if row 2 was 100 px and this
        /// cell is 140, cell 6 gets a minimum of 140. Later cells pick up the height through
        /// RegisterHeight when they are drawn.
        /// </summary>
        private void HandleHeight(int position, View view)
        {
            try
            {
                int initialHeight = GetRowHeight(position);
                int height = RegisterHeight(position, view);
                view.SetMinimumHeight(height);
                _data.Views[position] = view;

                if (initialHeight != 0 && height > initialHeight)
                {
                    int start = position / Columns * Columns;
                    for (int i = start; i < position; i++)
                    {
                        View vt = _data.Views.GetOrDefault(i);
                        if (!vt.IsDestroyed())
                        {
                            vt.SetMinimumHeight(height);//fires when new cells are added, we mean not the recycled ones
                            vt.Invalidate();//collapse the empty cell/expand regular cells
                        }
                        else
                        {
                            Log.Debug("Cannot set the min height of a destroyed view");
                        }
                    }
                }
            }
            catch (Java.Lang.NoSuchMethodError) { }
        }

        /// <summary>
        /// Invisible filler for padding positions, at the row's height so the row keeps its shape;
        /// parent is required when no view is recycled.
        /// </summary>
        private View GetEmptyCell(int position, View convertView = null, ViewGroup parent = null)
        {
            if (convertView == null)
                convertView = new View(parent.Context);

            convertView.Visibility = ViewStates.Invisible;
            convertView.SetMinimumHeight(GetRowHeight(position));
            return convertView;
        }

        /// <summary>
        /// Same position walk as GetItem. Header and footer are wrapped in full-width frames, and
        /// the header reuses the frame it already sits in instead of being wrapped again. Height
        /// tracking applies only with more than one column. j counts sections, so it equals i when
        /// passed to the header adapter. Any exception or unmatched position yields a blank view.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                int unalteredPosition = position;
                if (Footer != null && position == Count - 1) //footer
                    return convertView ?? new FixedWidthFrameLayout(Footer, () => ContainerWidth);

                if (Header != null)
                {
                    if (position == 0) //header
                    {
                        if (convertView == null)
                            convertView = Header.Parent is FixedWidthFrameLayout ? Header.Parent as FixedWidthFrameLayout : new FixedWidthFrameLayout(Header, () => ContainerWidth);
                        // The global header's height is registered only the first time.
                        if (!_data.CellHeights.ContainsKey(0))
                            RegisterHeight(unalteredPosition, convertView);
                        return convertView;
                    }
                    if (position < Columns)
                        return GetEmptyCell(unalteredPosition, convertView, parent);

                    position -= Columns;
                }

                int j = 0;
                int total = SectionHeadersAdapter.Count;
                for (int i = 0; i < total; i++)
                {
                    var section = Sections[i];
                    if (DisplaySectionHeaders)
                    {
                        if (position == 0)
                        {
                            View headerView = SectionHeadersAdapter.GetView(j, convertView, parent);
                            if (Columns > 1)
                                RegisterHeight(unalteredPosition, headerView);
    
                            return headerView;
                        }
                        //section header
                        if (position < Columns)
                            return GetEmptyCell(unalteredPosition, convertView, parent);
                    }

                    IAdapter adapter = _data.Adapters[section];
                    int size = GetSectionSize(adapter);
                    if (position < size)
                    {
                        int ptn = DisplaySectionHeaders ? position - Columns : position;
                        if (ptn < adapter.Count)
                        {
                            View view = adapter.GetView(ptn, convertView, parent);
                            if (Columns > 1)
                                HandleHeight(unalteredPosition, view);
                            return view;
                        }
                        return GetEmptyCell(unalteredPosition, convertView, parent);
                    }
                    else
                        position -= size;
                    j++;
                }
            }
            catch (System.Exception ex)
            {
                ex.Debug();
            }
            return new View(parent.Context);
        }

        /// <summary>
        /// Ids are just positions, hence HasStableIds is false.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool HasStableIds => false;

        /// <summary>
        /// Destroys every content view tracked for row heights and disposes all section adapters
        /// before clearing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_data.Views != null)
                    _data.Views.Values.ForEach(v => v.Destroy());
                if (_data.Adapters != null)
                    _data.Adapters.Values.ForEach(a => a.Dispose());
                Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps a fast-scroll index to a list position: index 0 gives 0, or 1 with a global header.
        /// Otherwise the first section whose name starts with indexes[sectionIndex] supplies the
        /// section index; with no match sectionIndex is used directly. Sizes of all earlier
        /// sections are added to the offset. Example: indexes A, B, C and sections Apple, Cherry:
        /// index 2 matches Cherry at 1, so the result is the offset plus Apple's size.
        /// </summary>
        public int GetPositionForSection(int sectionIndex)
        {
            if (Sections == null || Sections.Count == 0)
                return -1;

            int result = Header == null ? 0 : 1;
            if (sectionIndex == 0)
                return result; // Move to the adapter's first position

            if (_data.SectionPositions.TryGetValue(sectionIndex, out int outValue))
                return outValue;

            // Sometimes the user enters sections that don't exist
            var priorSection = Sections.FirstOrDefault(section => section.StartsWith(_data.indexes[sectionIndex]));
            if (priorSection != null)
                sectionIndex = Sections.IndexOf(priorSection);

            for (int i = 0; i < sectionIndex; i++)
            {
                result += GetSectionSize(_data.Adapters[Sections[i]]);
            }

            return result;
        }

        /// <summary>
        /// Returns the last index, up to the shorter of sections and indexes, whose start position
        /// is at or before position; 0 if none.
        /// </summary>
        public int GetSectionForPosition(int position)
        {
            int result = 0;
            for (int i = 0; i < Math.Min(Sections.Count, _data.indexes.Length); i++)
            {
                if (GetPositionForSection(i) > position)
                    break;
                result = i;
            }
            return result;
        }

        /// <summary>
        /// Converts the index strings to Java objects once for the fast scroller; ClearCache and
        /// ClearSections reset the result.
        /// </summary>
        public Java.Lang.Object[] GetSections()
        {
            if (_data.javaIndexes == null)
            {
                _data.javaIndexes = new Java.Lang.Object[_data.indexes.Length];
                for (int i = 0; i < _data.indexes.Length; i++)
                    _data.javaIndexes[i] = _data.indexes[i].CustomCast<Java.Lang.Object>();
            }
            return _data.javaIndexes;
        }
    }
}
