/*
 * Builds menu item cells, and grids of them, for a given style and NHI settings. It keeps every
 * GQI it creates so that Select can highlight one and Dispose can release them all. The context is
 * held only through a weak reference. CreateGrid splits the items into rows of settings.FI
 * columns, CreateRow lays each row out horizontally with equal weights, and CreateItemView
 * inflates and binds a single cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    internal sealed class MenuGridBuilder : IDisposable
    {
        private LayoutInflater inflater;
        private NHI settings;
        /// <summary>
        /// Weak, so the builder does not keep the context alive; TypedTarget is read each time a
        /// view is created.
        /// </summary>
        private GenericWeakReference<Context> contextReference;
        private List<GQI> items = new List<GQI>();
        /// <summary>
        /// Index into items of the highlighted entry; -1 means no entry is highlighted.
        /// </summary>
        private int selectedIndex = -1;
        private Pelvedor.Style style;
        private Color selectedColor;
        private bool disposed;

        public MenuGridBuilder(Context context, Pelvedor.Style style, NHI settings)
        {
            BHI.Q(style);
            this.style = style;
            // Colour precedence is the style value under the first key, then the value under the
            // second key, then the title colour passed through HY.Q with 0.35.
            selectedColor = style.G(MBZ.I(65127), style.G(MBZ.I(14777), HY.Q(style.TitleColor, 0.35f)));
            contextReference = new GenericWeakReference<Context>(context);
            this.settings = settings;
            inflater = (LayoutInflater)context.GetSystemService(MBZ.I(25604));
        }

        public BM CreateItemView(ViewGroup parent, DPI item)
        {
            var view = BM.U(inflater.Inflate(2130903130, parent, false));
            if (item != null)
            {
                // Only a non-null item gets a GQI; a null item still returns an empty inflated
                // cell, which CreateRow uses to fill short rows.
                var itemView = new GQI(contextReference.TypedTarget, style, settings, view, true);
                items.Add(itemView);
                itemView.D(item, selectedColor);
            }
            return view;
        }

        public void Select(int index)
        {
            if (index != selectedIndex)
            {
                // The previous entry is cleared with QI before the new index gets V, and
                // reselecting the current index does nothing. The index must be within items.
                if (selectedIndex >= 0)
                {
                    items[selectedIndex].QI();
                }
                items[index].V();
                selectedIndex = index;
            }
        }

        public BM CreateItemView(DPI item, bool useSelectionColors = false, bool enableItem = true)
        {
            var view = BM.U(inflater.Inflate(2130903130, null, false));
            view.SetBackgroundColor(style.G[MBZ.I(19522)]);
            if (item != null)
            {
                // Recomputes selectedColor with the constructor's precedence, and the new value
                // stays in effect for later items as well.
                if (useSelectionColors)
                {
                    var highlightColor = style.G(MBZ.I(14777), HY.Q(style.TitleColor, 0.35f));
                    selectedColor = style.G(MBZ.I(65127), highlightColor);
                }
                var itemView = new GQI(contextReference.TypedTarget, style, settings, view, enableItem);
                items.Add(itemView);
                itemView.D(item, selectedColor);
                itemView.D();
                if (useSelectionColors)
                {
                    var pressedColor = style.G(MBZ.I(14777), HY.Q(style.TitleColor, 0.35f));
                    // In this state list the selected state uses the highlight colour, and the 0
                    // entry gives the title colour to every other state.
                    var states = new List<KeyValuePair<int, int>>();
                    states.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int)pressedColor));
                    states.Add(new KeyValuePair<int, int>(0, (int)style.TitleColor));
                    itemView.D.SetTextColor(HY.Q(states.ToArray()));
                }
            }
            return view;
        }

        private View CreateRow(ViewGroup parent, IEnumerable<DPI> rowItems, int columns)
        {
            if (columns <= 1)
            {
                return CreateItemView(parent, rowItems.FirstOrDefault());
            }

            var row = new LinearLayout(contextReference.TypedTarget);
            row.SetClipChildren(false);
            row.WeightSum = columns;
            row.Orientation = Orientation.Horizontal;
            for (int column = 0; column < columns; column++)
            {
                // rowItems holds every remaining item, not just this row's, and the loop reads
                // only the first columns of them. Slots past the end get null, so a last row of 2
                // items in 3 columns ends with an empty cell.
                var item = column < rowItems.Count() ? rowItems.ElementAt(column) : null;
                // Weight 1 per cell against WeightSum = columns gives equal widths; the cell
                // height wraps when settings.CI is set and fills the row otherwise.
                var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, settings.CI ? LinearLayout.LayoutParams.WrapContent : LinearLayout.LayoutParams.MatchParent, 1f);
                var itemView = CreateItemView(row, item).RemoveFromParent();
                if (!Pelvedor.AndroidExtensions.ajd(itemView))
                {
                    row.NotDestroyed(it => it.AddView(itemView, layoutParams));
                }
            }
            return row;
        }

        internal LinearLayout CreateGrid(List<DPI> menuItems, bool alignTopWhenIncomplete = false)
        {
            if (settings == null || Pelvedor.AndroidExtensions.Z(contextReference.TypedTarget))
            {
                return null;
            }

            int columns = (int)settings.FI;
            int rows = settings.Rows;
            if (rows <= 0)
            {
                // With no fixed row count, rows is items divided by columns, rounded up: 7 items
                // at 3 columns gives (7-1)/3+1 = 3.
                rows = (menuItems.Count - 1) / columns + 1;
            }
            int rowHeight = settings.V;

            var grid = new LinearLayout(contextReference.TypedTarget);
            grid.SetClipChildren(false);
            grid.Orientation = Orientation.Vertical;
            // Rows share the grid height by weight only when CI is off and the row height is 0;
            // otherwise the grid wraps its content.
            if (!settings.CI && rowHeight == 0)
            {
                grid.WeightSum = rows;
                grid.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            }
            else
            {
                grid.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }

            bool isComplete = true;
            for (int rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                var rowItems = menuItems.Skip(rowIndex * columns);
                // A row index with no items left marks the grid incomplete. For example, 3 fixed
                // rows with 4 items at 2 columns leave row 2 empty.
                if (rowItems.Count() > 0)
                {
                    var rowView = CreateRow(grid, rowItems, columns);
                    if (settings.CI)
                    {
                        rowView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                    }
                    else if (rowHeight == 0)
                    {
                        rowView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent, 1f);
                    }
                    else
                    {
                        rowView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, rowHeight);
                    }
                    // The row is detached from any parent before it is added, because an Android
                    // view can have only one parent.
                    var detachedRow = rowView.RemoveFromParent();
                    if (!Pelvedor.AndroidExtensions.ajd(detachedRow))
                    {
                        grid.NotDestroyed(it => it.AddView(detachedRow));
                    }
                }
                else
                {
                    isComplete = false;
                }
            }

            var gravity = BJ.Z(settings.H, GravityFlags.Center);
            // For an incomplete grid with alignTopWhenIncomplete, vertical centring becomes Top
            // and horizontal gravity is kept. XOR clears the CenterVertical bits only because the
            // check has just shown they are set.
            if (!isComplete & alignTopWhenIncomplete && (gravity & GravityFlags.CenterVertical) != 0)
            {
                gravity = gravity ^ GravityFlags.CenterVertical | GravityFlags.Top;
            }
            grid.SetGravity(gravity);
            return grid;
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!disposed)
                {
                    disposed = true;
                    if (items != null)
                    {
                        items.ForEach(it => it.Dispose());
                        items = null;
                    }
                    if (contextReference != null)
                    {
                        contextReference.Target = null;
                        contextReference = null;
                    }
                    inflater = null;
                    settings = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        ~MenuGridBuilder()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }
    }
}
