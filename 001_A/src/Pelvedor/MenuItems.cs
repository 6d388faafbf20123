/*
 * Builds menu views from ApplicationItems according to MenuLayoutData. MakeView stacks rows in a
 * vertical container, MakeRow splits a row into equal-width columns, and MakeMenuItem and
 * MakeTabItem each inflate one cell and wrap it in a MenuItem. Each MenuItem created is kept in a
 * list in creation order, so SelectItemByIndex can move the selection and Dispose can release them
 * all. The context is held weakly, and the layout inflater is taken from it once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;
using Console = System.Console;

namespace Pelvedor
{
	class MenuItems : IDisposable
	{
		#region Variables

		List<MenuItem> items = new List<MenuItem>();
		LayoutInflater inflater;

		MenuLayoutData m;
		GenericWeakReference<Context> context;
		Style style;

		/// <summary>
		/// Index of the selected MenuItem in the items list, or -1 before any selection.
		/// </summary>
		int lastSelected = -1;

		/// <summary>
		/// The default background color to use for menu icon link SELECTED state
		/// </summary>
		Color iconSelectedColor;
		#endregion

		public MenuItems(Context context, Style style, MenuLayoutData m)
		{
			Arg.NotNull(style);
			this.style = style;
			// Falls back from IconSelectedColor to CellSelectionColor, and then to the title
			// colour at 35% alpha.
			iconSelectedColor = style.ColorWithFallback("IconSelectedColor", style.ColorWithFallback("CellSelectionColor", ColorUtil.FromAlpha(style.TitleColor, 0.35f)));
			this.context = new GenericWeakReference<Context>(context);
			this.m = m;
			inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
		}

		public BaseView MakeMenuItem(ViewGroup parent, ApplicationItem item)
		{
			// Inflated against the parent without attaching it. A null item yields a bare cell
			// with no MenuItem, so it takes no place in the items list.
			var v = BaseView.GetInstance(inflater.Inflate(Resource.Layout.menu_item_view, parent, false));

			if (item != null)
			{
				var i = new MenuItem(context.TypedTarget, style, m, v);
				items.Add(i);

				i.BindMenuIem(item,iconSelectedColor);
			}

			return v;
		}

		public void SelectItemByIndex(int index)
		{
			// The index is a position in the items list, not in the elements. Repeating the
			// current index does nothing.
			if (index != lastSelected)
			{
				if (lastSelected >= 0)
					items[lastSelected].Deselect();

				items[index].Select();
				lastSelected = index;
			}
		}

		public BaseView MakeTabItem(ApplicationItem item,bool alternativeColor = false, bool calcMaxSize = true)
		{
			var v = BaseView.GetInstance(inflater.Inflate(Resource.Layout.menu_item_view, null, false));

			v.SetBackgroundColor(style.Colors["NavigationBarColor"]);

			if (item != null)
			{
				// This changes the field, so the alternative selected colour also applies to every
				// cell this instance makes afterwards.
				if (alternativeColor)
				{
					var defaultSelectedColor = style.ColorWithFallback("CellSelectionColor", ColorUtil.FromAlpha(style.TitleColor, 0.35f));
					iconSelectedColor = style.ColorWithFallback("IconSelectedColor", defaultSelectedColor);
				}
				var i = new MenuItem(context.TypedTarget, style, m, v, calcMaxSize);
				items.Add(i);

				i.BindMenuIem(item, iconSelectedColor);
				i.MakeTabItem();

				// Selected tab titles use the plain CellSelectionColor fallback, replacing the
				// overlay-mixed colour that MenuItem set.
				if (alternativeColor)
				{
					var defaultSelectedColor = style.ColorWithFallback("CellSelectionColor", ColorUtil.FromAlpha(style.TitleColor, 0.35f));

					var colorStates = new List<KeyValuePair<int, int>>();
					colorStates.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected,
						(int)defaultSelectedColor));
					colorStates.Add(new KeyValuePair<int, int>(0, (int)style.TitleColor));

					i.TextView.SetTextColor(ColorUtil.CreateColorStateList(colorStates.ToArray()));
				}
			}

			return v;
		}

		View MakeRow(ViewGroup parent, IEnumerable<ApplicationItem> rowElements, int columnCount)
		{
			// A single column returns the first element's cell directly, or an empty cell when
			// there is no element.
			if (columnCount <= 1)
			{
				return MakeMenuItem(parent, rowElements.FirstOrDefault());
			}
			else
			{
				var row = new LinearLayout(context.TypedTarget);
				row.SetClipChildren(false);

				row.WeightSum = columnCount;
				row.Orientation = Orientation.Horizontal;

				// Every slot gets a cell with weight 1 out of a WeightSum of columnCount, so
				// widths stay equal. Slots past the last element get empty cells; for example, 5
				// elements over 3 columns leave the third slot of the second row blank.
				for (int i = 0; i < columnCount; i++)
				{
					var item = i < rowElements.Count() ? rowElements.ElementAt(i) : null;

					var layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
						m.DynamicRowHeight ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent, 1);

					var view = MakeMenuItem(row, item).RemoveFromParent();
					
					if (!view.IsDestroyed())
						row.NotDestroyed(v => v.AddView(view, layout));
				}
				return row;
			}
		}

		internal LinearLayout MakeView(List<ApplicationItem> elements, bool preventEmptyRowsFromCenteringContent = false)
		{
			if (m == null || context.TypedTarget.IsDisposed())
				return null;

			int columns = (int)m.Columns; 
			// Rows default to the ceiling of count over columns. For example, 7 elements in 3
			// columns give 6 / 3 + 1 = 3. An empty list gives -1 / 3 + 1 = 1, because integer
			// division truncates toward zero.
			int rows = m.Rows > 0 ? m.Rows : ((elements.Count - 1) / columns + 1);
			int rowHeight = m.CellHeight;
			var container = new LinearLayout(context.TypedTarget);
			container.SetClipChildren(false);

			container.Orientation = Orientation.Vertical;

			// Rows are sized three ways. Without dynamic height and with CellHeight 0, rows share
			// the container height equally by weight; dynamic rows wrap their content; otherwise
			// each row gets CellHeight pixels.
			if (m.DynamicRowHeight == false && rowHeight == 0)
			{
				container.WeightSum = rows;
				container.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			}
			else
			{
				container.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			}

			bool isFullContent = true;
			for (var i = 0; i < rows; i++)
			{
				// Skip leaves the rest of the list, and MakeRow takes at most columns items from
				// it. A row with no elements is not added and marks the content as not full; this
				// happens when Rows exceeds what is needed or the list is empty.
				var rowElements = elements.Skip(i * columns);

				if (rowElements.Count() > 0)
				{
					var row = MakeRow(container, rowElements, columns);

					if (m.DynamicRowHeight)
						row.LayoutParameters =
							new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
								ViewGroup.LayoutParams.WrapContent);
					else if (rowHeight == 0)
						row.LayoutParameters =
							new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
								ViewGroup.LayoutParams.MatchParent, 1);
					else
						row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
							rowHeight);

					var item = row.RemoveFromParent();

					if (!item.IsDestroyed())
						container.NotDestroyed(v => v.AddView(item));
				}
				else
				{
					isFullContent = false;
				}
			}

			var gravity = Util.AlignmentToGravityFlags(m.GlobalAlignment, GravityFlags.Center);
			// With empty rows and the flag set, vertical centring is swapped for Top, so the
			// existing rows start at the top; horizontal gravity is kept.
			if (!isFullContent && preventEmptyRowsFromCenteringContent)
			{
				if ((gravity & GravityFlags.CenterVertical) != 0)
					gravity = (gravity & ~GravityFlags.CenterVertical) | GravityFlags.Top;
			}
			container.SetGravity(gravity);
			
			return container;
		}

		protected void Dispose(bool disposing)
		{
			// Only the explicit Dispose path releases anything. The finalizer's Dispose(false)
			// does nothing, and repeated calls are ignored through _disposed.
			if (disposing && !_disposed)
			{
				_disposed = true;
				if(items != null)
				{
					// Each MenuItem unhooks its handlers and destroys its views.
					items.ForEach(x => x.Dispose());
					items = null;
				}

				if(context != null)
				{
					context.Target = null;
					context = null;
				}

				inflater = null;
				m = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		~MenuItems()
		{
			Dispose(false);
			GC.SuppressFinalize(this);
		}
		private bool _disposed;
	}
}
