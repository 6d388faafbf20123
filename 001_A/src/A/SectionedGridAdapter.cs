using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidExtensions = Pelvedor.AndroidExtensions;
using Math = System.Math;

namespace A
{
	internal sealed partial class SectionedGridAdapter : BaseAdapter, ISectionIndexer
	{
		/// <summary>
		/// Optional hook that WrapCell runs on a raw cell before wrapping it in a TitledCell; when
		/// null, the cell is wrapped unchanged.
		/// </summary>
		internal delegate View CellWrapper(View input);

		/// <summary>
		/// These values are the Android view-type ids returned by GetItemViewType, so ViewTypeCount
		/// is five. Content cells use the viewType given to AddSection, which defaults to
		/// SectionContent (0).
		/// </summary>
		internal enum ViewTypes
		{
			SectionContent,
			Empty,
			SectionHeader,
			GlobalHeader,
			GlobalFooter
		}

		private DPK state;
		private CellWrapper cellWrapper;
		private GU<string> sectionKeys;
		private WeakReference<Context> context;
		private WeakReference<View> container;
		private int sectionHeaderLayoutId;
		private int titleResourceId;
		private int columnCount;
		private View header;
		private View footer;
		private bool displaySectionHeaders;
		/// <summary>
		/// A position whose view type is in this list reports IsEnabled false. A section registered
		/// with a viewType equal to one of these values is disabled too.
		/// </summary>
		private readonly int[] disabledViewTypes = new int[] {
												(int)ViewTypes.Empty,
												(int)ViewTypes.SectionHeader,
												(int)ViewTypes.GlobalHeader,
												(int)ViewTypes.GlobalFooter
											};
		/// <summary>
		/// -1 marks the cached Count as stale. ClearCaches resets it, but AddSection and
		/// RemoveSection do not, so after changing sections you must clear or notify before Count
		/// changes.
		/// </summary>
		private int count = -1;

		public SectionedGridAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public SectionedGridAdapter(Context context, int sectionHeaderLayoutId, CellWrapper cellWrapper = null, int titleResourceId = 2131493211,
					int columns = 1)
		{
			this.context = new WeakReference<Context>(context);
			this.state = new DPK();
			this.sectionHeaderLayoutId = sectionHeaderLayoutId;
			this.titleResourceId = titleResourceId;
			this.cellWrapper = cellWrapper;
			// Goes through the property so a columns value below 1 is clamped to 1.
			ColumnCount = columns;
			DisplaySectionHeaders = true;
		}

		internal View Container
		{
			set { container = WG.T<View>(container, value); }
		}

		internal int ViewWidth
		{
			get
			{
				try
				{
					View view = ContainerView;
					if (AndroidExtensions.aje(view))
						return 0;
					// The larger of laid-out and measured width is taken, so a container that is
					// measured but not yet laid out still gives a width. When both are zero or
					// less, XM.agl().Width is used instead, and the horizontal padding is then
					// subtracted.
					int wx = Math.Max(view.Width, view.MeasuredWidth);
					int width = wx <= 0 ? XM.agl().Width : wx;
					return width - view.PaddingLeft - view.PaddingRight;
				}
				catch (Exception caught)
				{
					YK.G(OJK.N(297863), new object[] { caught.ToString() });
				}

				return 0;
			}
		}

		internal int CellWidth
		{
			// Integer division drops the remainder: 1000 px across 3 columns gives 333 px per
			// cell.
			get { return ViewWidth / ColumnCount; }
		}

		internal int ColumnCount
		{
			get { return columnCount; }
			// Clamped to at least 1, so no division or modulo by ColumnCount in this adapter
			// divides by zero.
			set { columnCount = Math.Max(value, 1); }
		}

		public override int Count
		{
			get
			{
				if (count == -1)
				{
					// Count is the cells of every section (each padded to whole rows, plus a
					// header row when shown), plus a full row for a global header and one cell for
					// the footer. With 3 columns, header, footer, headers shown and sections of 4
					// and 0 items: 9 + 3 + 3 + 1 = 16.
					count = state.N.Values.Sum(CountSectionCells) + (Header == null ? 0 : ColumnCount) + (Footer == null ? 0 : 1);
				}

				return count;
			}
		}

		public int LastContentPosition
		{
			get
			{
				int position = Count;

				if (position > 0)
				{
					if (ColumnCount > 1)
					{
						// Steps back over the padding cells that end the last section's final row.
						// Example: 3 columns, no header or footer, one section of 4 items with
						// headers gives Count 9 and remainder 1. The position becomes 9 - 2 = 7,
						// so the result is 6, the cell of item 3, which is the last item.
						int remainder = state.N.Last().Value.Count % ColumnCount;
						if (remainder > 0)
						{
							if (remainder < ColumnCount)
							{
								position -= ColumnCount - remainder;
							}
						}
					}
				}

				if (Header != null)
				{
					position--;
				}

				return Math.Max(0, position - 1);
			}
		}

		public override int ViewTypeCount
		{
			get
			{
				return Enum.GetNames(typeof(ViewTypes))
						   .Length;
			}
		}

		public override bool IsEmpty
		{
			get
			{
				// When the base reports empty, a global header alone still makes the adapter
				// non-empty.
				if (base.IsEmpty)
					return Header == null;
				else
					return false;
			}
		}

		internal View Header
		{
			get { return header; }
			set { header = value; }
		}

		internal View Footer
		{
			get { return footer; }
			set { footer = value; }
		}

		internal bool DisplaySectionHeaders
		{
			get { return displaySectionHeaders; }
			set { displaySectionHeaders = value; }
		}

		internal IList<string> SectionNames
		{
			get { return WG.Q<GU<string>, IList<string>>(sectionKeys, keys => keys.W); }
		}

		private void WrapCell(ref View cell)
		{
			// The optional cellWrapper runs first on the raw cell. The result is placed in a
			// TitledCell whose width follows ViewWidth.
			cell = new TitledCell(cellWrapper != null ? cellWrapper.Invoke(cell) : cell, GetViewWidth, titleResourceId);
		}

		private void SetCellTitle(int position, View cell, string title)
		{
			AndroidExtensions.NotDestroyed<TitledCell, string>(cell as TitledCell, titled => titled.Title = title);
		}

		public override void NotifyDataSetChanged()
		{
			// Caches are cleared before notifying, so the list's next queries see fresh counts,
			// types and heights.
			ClearCaches();
			BX.IL(NotifyChanged);
		}

		internal void ClearCaches()
		{
			count = -1;
			// Clears every per-position cache: row heights (T), cell heights (J), kept cells (I),
			// items (X), view types (Y), section start positions (D) and the built section array
			// (R).
			state.T.Clear();
			state.J.Clear();
			state.I.Clear();
			state.X.Clear();
			state.Y.Clear();
			state.D.Clear();
			state.R = (Java.Lang.Object[])null;
		}

		public void Reset()
		{
			ClearCaches();
			// Caches are cleared before the sections and the global header and footer are dropped,
			// and count is left at -1 so Count recomputes.
			RemoveAllSections(false);
			Header = Footer = null;
		}

		public void AddSection(string key, IAdapter adapter, int viewType = 0)
		{
			// An adapter already stored under this key is disposed only when a different instance
			// replaces it; re-adding the same instance keeps it alive.
			IAdapter existing = WG.Q<string, IAdapter>(state.N, key);
			if (existing != null)
			{
				if (existing != adapter)
				{
					existing.Dispose();
				}
			}

			WG.N<string>(sectionKeys.W, key);

			state.N[key] = adapter;
			// The view type is keyed by adapter instance, so every real item cell of this section
			// reports it.
			state.Q[adapter] = viewType;
		}

		public void RemoveSection(string key, bool dispose = true)
		{
			// The key leaves the ordered name list first. If it is in the adapter map, its adapter
			// and view-type entry are then removed, and the adapter is disposed unless dispose is
			// false.
			SectionNames.Remove(key);

			if (state.N.ContainsKey(key))
			{
				IAdapter adapter;
				state.N.TryRemove(key, out adapter);

				if (adapter != null)
				{
					int viewType;

					state.Q.TryRemove(adapter, out viewType);
					if (dispose)
						adapter.Dispose();
				}
			}
		}

		public string[] Sections
		{
			get { return state.C; }
			set { state.C = value; }
		}

		public IAdapter GetSection(string key)
		{
			return WG.Q<string, IAdapter>(state.N, key);
		}

		public override Java.Lang.Object GetItem(int position)
		{
			int index = position;

			// Positions are walked in layout order: the footer as the last cell, the global
			// header's full row, then each section's optional header row followed by its padded
			// item rows. index keeps the unshifted position as the key for state.X.
			if (Footer != null && position == Count - 1)
				return null;

			if (Header != null)
			{
				if (position < ColumnCount)
					return null;
				position -= ColumnCount;
			}

			Java.Lang.Object item;
			if (state.X.TryGetValue(index, out item))
				return item;

			// Example with 3 columns, headers shown, and sections of 4 then 2 items. Section one
			// covers 0–8: 0 gives the key, 1–2 null, 3–6 items 0–3, and 7–8 padding. Position 10
			// becomes 1 in section two and gives null.
			int sectionCount = SectionNames.Count;
			for (int section = 0; section < sectionCount; section++)
			{
				string key = SectionNames[section];
				if (DisplaySectionHeaders)
				{
					if (position == 0)
						return WG.N<int, Java.Lang.Object>(state.X, index, key);
					if (position < ColumnCount)
						return WG.N<int, Java.Lang.Object>(state.X, index, null);
				}

				IAdapter adapter = state.N[key];
				int size = GetSectionSize(adapter);

				if (position < size)
				{
					int itemPosition = DisplaySectionHeaders ? position - ColumnCount : position;
					if (itemPosition < adapter.Count)
					{
						return WG.N<int, Java.Lang.Object>(state.X, index, adapter.GetItem(itemPosition));
					}
					return WG.N<int, Java.Lang.Object>(state.X, index, null);
				}
				position -= size;
			}

			return null;
		}

		private int GetSectionSize(IAdapter adapter)
		{
			// A null adapter counts as one row of ColumnCount cells, whether or not section
			// headers are shown.
			if (adapter == null)
				return ColumnCount;

			int itemCount = adapter.Count;
			int remainder = itemCount % ColumnCount;
			// Rounds the item count up to whole rows: 4 items in 3 columns give 2 rows, or 6
			// cells. With headers shown, 3 more are added for 9.
			int cells = ((((itemCount) / ColumnCount) + (remainder > 0 ? 1 : 0)) * ColumnCount);
			if (!DisplaySectionHeaders)
				return cells;
			return ColumnCount + cells;
		}


		public override int GetItemViewType(int position)
		{
			// Returns -1 when no sections exist, even if a global header or footer is set.
			if (SectionNames == null || SectionNames.Count == 0)
				return -1;

			int cached;
			if (state.Y.TryGetValue(position, out cached))
				return cached;

			int index = position;

			// Same walk as GetItem. The global header row's first cell is GlobalHeader and the
			// rest are Empty, and cached results are read from state.Y under the original
			// position.
			if (Footer != null && position == Count - 1)
				return WG.N<int, int>(state.Y, index, (int)ViewTypes.GlobalFooter);

			if (Header != null)
			{
				if (position == 0)
					return WG.N<int, int>(state.Y, index, (int)ViewTypes.GlobalHeader);
				if (position < ColumnCount)
					return WG.N<int, int>(state.Y, index, (int)ViewTypes.Empty);
				position -= ColumnCount;
			}

			int sectionCount = SectionNames.Count;
			for (int section = 0; section < sectionCount; section++)
			{
				string key = SectionNames[section];
				if (DisplaySectionHeaders)
				{
					if (position == 0)
						return WG.N<int, int>(state.Y, index, (int)ViewTypes.SectionHeader);
					if (position < ColumnCount)
						return WG.N<int, int>(state.Y, index, (int)ViewTypes.Empty);
				}

				IAdapter adapter = state.N[key];
				int size = GetSectionSize(adapter);
				if (position < size)
				{
					int itemPosition = DisplaySectionHeaders ? position - ColumnCount : position;
					if (itemPosition < adapter.Count)
						return WG.N<int, int>(state.Y, index, state.Q[adapter]);
					return WG.N<int, int>(state.Y, index, (int)ViewTypes.Empty);
				}
				position -= size;
			}

			return -1;
		}

		public override bool AreAllItemsEnabled()
		{
			// Returns false because header, padding and footer cells are disabled through
			// IsEnabled.
			return false;
		}

		public override bool IsEnabled(int position)
		{
			return !WG.Q<int>(GetItemViewType(position), disabledViewTypes);
		}

		private int GetRowHeight(int position)
		{
			// Rows are position / ColumnCount over the unshifted position. The global header fills
			// a whole row, so section rows stay aligned.
			int row = position / ColumnCount;
			return WG.Q<int, int>(state.T, row, 0);
		}

		private int MeasureCellHeight(int position, View cell)
		{
			// A height measured earlier for this position is reused; 0 means not yet measured.
			int height = WG.Q<int, int>(state.J, position, 0);
			if (height > 0)
				return height;
			try
			{
				if (!AndroidExtensions.aje(cell))
				{
					// Order of preference: laid-out height, then a positive explicit layout
					// height, then a fresh measure at CellWidth.
					if (cell.Height > 0)
						height = cell.Height;
					else if (cell.LayoutParameters != null && cell.LayoutParameters.Height > 0)
						height = cell.LayoutParameters.Height;
					else
					{
						int minimumHeight = cell.MinimumHeight;
						// The minimum height is zeroed during the measure so a minimum set earlier
						// by AdjustRowHeight does not inflate the natural height, then restored
						// afterwards.
						cell.SetMinimumHeight(0);
						cell.Measure(View.MeasureSpec.MakeMeasureSpec(CellWidth, MeasureSpecMode.Exactly),
								   View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
						height = cell.MeasuredHeight;
						cell.SetMinimumHeight(minimumHeight);
					}

					// Only positive heights are stored, so a failed measure is tried again on the
					// next call.
					if (height > 0)
						state.J[position] = height;
					else
						YK.H(OJK.N(297944));
				}
				else
					YK.H(OJK.N(297991));
			}
			catch (Java.Lang.NoSuchMethodError)
			{ }
			
			return height;
		}

		private int UpdateRowHeight(int position, View cell)
		{
			int height = 0;

			try
			{
				if (!AndroidExtensions.aje(cell))
				{
					int row = position / ColumnCount;
					int cellHeight = MeasureCellHeight(position, cell);
					int rowHeight = WG.Q<int, int>(state.T, row, 0);
					// A row's stored height only grows: cells of 80 and 120 px in one row leave
					// the row at 120.
					height = Math.Max(cellHeight, rowHeight);
					state.T[row] = height;
				}
				else
				{
					// For a destroyed cell, the stored row height is returned unchanged.
					height = GetRowHeight(position);
					YK.H(OJK.N(298086));
				}
			}
			catch (Java.Lang.NoSuchMethodError)
			{ }

			return height;
		}

		private void AdjustRowHeight(int position, View cell)
		{
			try
			{
				int previousHeight = GetRowHeight(position);
				int height = UpdateRowHeight(position, cell);
				// The cell is held at the row height so shorter cells match the tallest one. It is
				// then kept in state.I so later cells in the row can raise it.
				cell.SetMinimumHeight(height);
				state.I[position] = cell;
				// Earlier cells are raised only when the row grew past a nonzero earlier height.
				// Example: with 3 columns, position 7 gives row start 6, so only the cell at 6 is
				// updated.
				if (previousHeight != 0 && height > previousHeight)
				{
					int column = (position / ColumnCount) * ColumnCount;
					while (column < position)
					{
						View sibling = WG.Q<int, View>(state.I, column);
						if (!AndroidExtensions.aje(sibling))
						{
							sibling.SetMinimumHeight(height);
							sibling.Invalidate();
						}
						else
						{
							YK.H(OJK.N(298179));
						}

						column++;
					}
				}
			}
			catch (Java.Lang.NoSuchMethodError)
			{
			}
		}

		private View GetPlaceholder(int position, View convertView = null, ViewGroup parent = null)
		{
			if (convertView == null)
			{
				// parent must be non-null whenever no convertView is given.
				convertView = new View(parent.Context);
			}

			// An invisible view sized to its row keeps header-row and padding cells level with the
			// row's other cells.
			convertView.Visibility = ViewStates.Invisible;
			convertView.SetMinimumHeight(GetRowHeight(position));

			return convertView;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			try
			{
				int index = position;

				if (Footer != null)
				{
					if (position == Count - 1)
					{
						// A recycled view is returned as is for the footer. Otherwise the footer
						// is wrapped in a CellFrame whose width follows ViewWidth.
						return convertView ?? new CellFrame(Footer, GetFooterWidth);
					}
				}

				if (Header != null)
				{
					if (position == 0)
					{
						if (convertView == null)
						{
							// Reuses the header's existing CellFrame parent, so the header is
							// never put into a second frame.
							convertView = Header.Parent is CellFrame ? Header.Parent as CellFrame : new CellFrame(Header, GetHeaderWidth);
						}

						// The header's row height is recorded only while state.J has no height for
						// position 0.
						if (!state.J.ContainsKey((0)))
						{
							UpdateRowHeight(index, convertView);
						}

						return convertView;
					}
					else if (position < ColumnCount)
					{
						return GetPlaceholder(index, convertView, parent);
					}

					position -= ColumnCount;
				}

				int section = 0;
				int sectionCount = SectionNames.Count;

				for (int i = 0; i < sectionCount; i++)
				{
					string key = SectionNames[i];

					if (DisplaySectionHeaders)
					{
						if (position == 0)
						{
							// section counts the sections walked so far and is the index passed to
							// SectionHeaderAdapter.
							View sectionHeader = SectionHeaderAdapter.GetView(section, convertView, parent);

							if (ColumnCount > 1)
							{
								// In multi-column grids, the header row height is recorded so its
								// placeholder cells can match it.
								UpdateRowHeight(index, sectionHeader);
							}

							return sectionHeader;
						}

						if (position < ColumnCount)
						{
							return GetPlaceholder(index, convertView, parent);
						}
					}

					IAdapter adapter = state.N[key];
					int size = GetSectionSize(adapter);

					if (position < size)
					{
						int itemPosition = DisplaySectionHeaders ? position - ColumnCount : position;
						if (itemPosition < adapter.Count)
						{
							View cell = adapter.GetView(itemPosition, convertView, parent);

							if (ColumnCount > 1)
							{
								// Row heights are equalised only when there is more than one
								// column.
								AdjustRowHeight(index, cell);
							}

							return cell;
						}

						return GetPlaceholder(index, convertView, parent);
					}
					position -= size;
					++section;
				}
			}
			catch (Exception caught)
			{
				// Any failure is logged, and a blank view is returned below in its place.
				AndroidExtensions.Debug(caught, null, true, false);
			}

			return new View(parent.Context);
		}

		public override long GetItemId(int position)
		{
			// Ids are just positions, which is why HasStableIds is false.
			return position;
		}

		public override bool HasStableIds
		{
			get { return false; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Kept cells are passed to AndroidExtensions.C and section adapters disposed
				// before Reset drops the sections.
				if (state.I != null)
				{
					JDL.Q<View>(state.I.Values, view => AndroidExtensions.C(view));
				}

				if (state.N != null)
				{
					JDL.Q<IAdapter>(state.N.Values, adapter => adapter.Dispose());
				}

				Reset();
			}
			base.Dispose(disposing);
		}

		internal sealed partial class TitledCell : CellFrame
		{
			private int titleResourceId;
			private WeakReference<TextView> titleView;

			public TitledCell(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			/// <summary>
			/// titleResourceId defaults to -1 here; the adapter passes its own value.
			/// </summary>
			public TitledCell(View content, Func<int> widthProvider, int titleResourceId = -1)
				: base(content, widthProvider)
			{
				TitleResourceId = titleResourceId;
			}

			internal int TitleResourceId
			{
				get { return titleResourceId; }
				set { titleResourceId = value; }
			}

			internal string Title
			{
				get { return AndroidExtensions.NotDestroyed<TextView, string>(TitleView, view => view.Text); }
				set { AndroidExtensions.NotDestroyed<TextView, string>(TitleView, view => view.Text = value); }
			}
		}

		internal partial class CellFrame : FrameLayout
		{
			private Func<int> widthProvider;
			private WeakReference<View> content;
			private ViewStates visibility;

			public CellFrame(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public CellFrame(View content, Func<int> widthProvider) : base(content.Context)
			{
				this.widthProvider = widthProvider;
				// The content is assigned through SetContent, which sets the Content property.
				AndroidExtensions.NotDestroyed<View, View>(content, SetContent);
			}

			internal virtual View Content
			{
				set
				{
					if (AndroidExtensions.aje(this))
						return;

					if (AndroidExtensions.aje(value))
						value = null;

					View current = ContentView;
					// The previous children are removed with RemoveAllViews before the new view is
					// added at index int.MaxValue.
					if (current != value)
					{
						if (current != null)
						{
							RemoveAllViews();
						}

						content = WG.T<View>(content, value);

						if (value != null)
						{
							AndroidExtensions.AddTo<View>(value, this, int.MaxValue);
						}
					}
				}
			}

			public override ViewStates Visibility
			{
				get { return visibility; }
				set
				{
					// The value is stored in a field, and the getter returns that field rather
					// than the base property.
					visibility = value;
					base.Visibility = value;
				}
			}

			protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
			{
				try
				{
					if (AndroidExtensions.aje(this))
					{
						SetMeasuredDimension(0, 0);
						return;
					}

					// Width is forced to widthProvider's value while keeping the parent's measure
					// mode; the height spec is passed through unchanged.
					base.OnMeasure(MeasureSpec.MakeMeasureSpec(WG.Q<int>(widthProvider), MeasureSpec.GetMode(widthMeasureSpec)),
									heightMeasureSpec);
					if (!AndroidExtensions.aje(ContentView))
					{
						// If measuring produced zero height while the frame already has a laid-out
						// height, that height is kept so the row does not collapse.
						int height = Height;
						if (height != 0)
						{
							if (MeasuredHeight == 0)
							{
								SetMeasuredDimension(Width, height);
							}
						}
					}
				}
				catch (Exception caught)
				{
					AndroidExtensions.Debug(caught, OJK.N(581688), true, false);
				}
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					RemoveAllViews();
				}
				base.Dispose(disposing);
			}

			private View SetContent(View view)
			{
				return Content = view;
			}
		}

		public int GetPositionForSection(int sectionIndex)
		{
			if (SectionNames == null || SectionNames.Count == 0)
				return -1;

			// The first section starts at 1 when a global header is set, and at 0 otherwise.
			int position = Header == null ? 0 : 1;

			if (sectionIndex == 0)
				return position;

			int cached;
			if (state.D.TryGetValue(sectionIndex, out cached))
				return cached;

			// The label at sectionIndex is matched to the first section name that starts with it,
			// and that name's index is used. With no match, the index is used as given.
			string match = SectionNames.FirstOrDefault(name => name.StartsWith(state.C[sectionIndex]));
			if (match != null)
				sectionIndex = SectionNames.IndexOf(match);

			for (int section = 0; section < sectionIndex; section++)
			{
				// The start is the sum of the sizes of all earlier sections. With no header, 3
				// columns, headers shown and a first section of 4 items, the second section starts
				// at 9.
				position += GetSectionSize(state.N[SectionNames[section]]);
			}

			return position;
		}

		public int GetSectionForPosition(int position)
		{
			int result = 0;
			int section = 0;
			// Returns the last section whose start is not past position, checking only as many
			// sections as the shorter of SectionNames and Sections. Returns 0 when none qualify.
			while (section < Math.Min(SectionNames.Count, state.C.Length))
			{
				if (GetPositionForSection(section) > position)
					break;
				result = section;
				section++;
			}

			return result;
		}

		public Java.Lang.Object[] GetSections()
		{
			// Built once and kept in state.R until ClearCaches, so a new Sections array is seen
			// only after clearing.
			if (state.R == null)
			{
				state.R = new Java.Lang.Object[state.C.Length];
				for (int section = 0; section < state.C.Length; section++)
				{
					state.R[section] = AndroidExtensions.T<Java.Lang.Object>((object)state.C[section]);
				}
			}

			return state.R;
		}

		private int CountSectionCells(IAdapter adapter)
		{
			return GetSectionSize(adapter);
		}

		private int GetViewWidth()
		{
			return ViewWidth;
		}

		private void NotifyChanged()
		{
			// Does nothing when AndroidExtensions.T reports true for this adapter. Otherwise the
			// section header adapter is notified before the grid itself.
			if (!AndroidExtensions.T((Java.Lang.Object)this))
			{
				SectionHeaderAdapter.NotifyDataSetChanged();
				base.NotifyDataSetChanged();
			}
		}

		private int GetFooterWidth()
		{
			return ViewWidth;
		}

		private int GetHeaderWidth()
		{
			return ViewWidth;
		}
	}
}
