/*
 * Lays out content items as a grid of equal-width columns inside a TableLayout, showing at most
 * MAX_ITEMS items. Templates and rows are created once and kept across SetData calls. Rows are
 * attached or detached to match the item count. A short last row is padded with placeholder views,
 * and RestoreLastRow swaps these back for templates before the next data set. When selection is
 * on, each item's touch handler tracks a press and raises OnSelectItem with the bound object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;

namespace Pelvedor
{
	class LayoutRepeaterDataSource
	{
		/// <summary>
		/// Caps how many templates are created and bound, so items past index 99 are never shown.
		/// </summary>
		private const int MAX_ITEMS = 100;

		private List<LayoutTemplate> templates = new List<LayoutTemplate>();
		private List<TableRow> tableRows = new List<TableRow>();
		private TableLayout tableLayout; // layout that contain all rows
		private LayoutDefinition layoutDefinition; // layout of individual field
		private List<CMSListContent> data;
		private int columns;
		private bool canSelect;
		private Rect rectOfClickView;
		private bool isFingerOutsideView;

		public LayoutRepeaterDataSource(TableLayout tableLayout, int columns, string itemTemplate, bool canSelect)
		{
			this.columns = columns; 
			this.canSelect = canSelect;
			this.tableLayout = tableLayout;
			this.layoutDefinition = LayoutTemplate.LoadDefinition(itemTemplate);
		}

		public List<CMSListContent> Data
		{
			get { return data; }
		}

		/// <summary>
		/// Lists are compared by reference, so passing the same list again after changing its
		/// contents does nothing. RestoreLastRow must run while this.data still holds the old list,
		/// because it recomputes the old last row from that count.
		/// </summary>
		public void SetData(List<CMSListContent> data, bool measureOnly, Style style)
		{
			if (this.data != data)
			{
				if (this.data != null)
					RestoreLastRow();
				this.data = data;
				UpdateData(measureOnly, style);
			}
		}

		private TableRow CreateTableRow()
		{
			var row = new TableRow(tableLayout.Context);
			row.LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			row.WeightSum = columns;
			return row;
		}

		LayoutTemplate InitNewTemplate(TableRow parent, Style style)
		{
			var template = LayoutManager.BuildView(layoutDefinition, tableLayout.Context, parent, style, LayoutManager.Current.CurrentParent);
			// Prepare new template
			if (template.VisualRoot.LayoutParameters is TableRow.LayoutParams layoutParams)
			{
				layoutParams.Column = columns;
				// Each cell gets weight 1 against the row's WeightSum of columns, so the cells
				// share the row width equally.
				layoutParams.Weight = 1;
			}

			// Selected cells draw the style's CellSelectionColor, or gray if the style lacks it.
			// The touch handler is removed again when the template is disposed.
			if (canSelect)
			{
				template.VisualRoot.DestroyBackground(true);

				StateListDrawable stateListDrawable = new StateListDrawable();
				stateListDrawable.AddState(new[] { global::Android.Resource.Attribute.StateSelected }, new ColorDrawable (style.ColorWithFallback("CellSelectionColor", global::Android.Graphics.Color.Gray)));
				stateListDrawable.Register(template.VisualRoot);
				template.VisualRoot.SetBackgroundDrawable(stateListDrawable);

				template.OnDispose += () =>
				{
					template.VisualRoot.Touch -= OnTouchItem;
				};
				template.VisualRoot.Touch += OnTouchItem;
			}
			return template;
		}

		void RestoreLastRow()
		{
			// Resize last unfinished row
			int itemCount = Math.Min(data.Count, MAX_ITEMS);
			// This uses the old data. For 7 items in 3 columns, requiredRows is 3 and the last row
			// holds 1 item. Its 2 placeholders are removed, and templates 7 and 8 are put back if
			// they exist.
			var requiredRows = (itemCount - 1) / columns + 1;
			if (itemCount % columns != 0)
			{
				int rowItems = itemCount % columns;
				var row = tableRows[requiredRows - 1];
				for (int i = rowItems; i < columns; i++)
					row.RemoveViewAt(row.ChildCount - 1);
				for (int i = (requiredRows - 1) * columns + rowItems; i < Math.Min(templates.Count, requiredRows * columns); i++)
					row.AddView(templates[i].VisualRoot);
			}
		}

		void UpdateData(bool measureOnly, Style style)
		{
			// Create necessary rows or reuse existing empty ones from a previous use in this app session
			var row = tableRows.LastOrDefault();
			// Template i belongs to row i / columns. A new row is started whenever the count
			// reaches a multiple of columns; otherwise the last existing row is reused.
			while (templates.Count < data.Count && templates.Count < MAX_ITEMS)
			{
				// Create a row if necessary
				if (templates.Count % columns == 0)
					tableRows.Add(row = CreateTableRow());
				// Create template for new item
				var template = InitNewTemplate(row, style);
				// Add new item to template list
				templates.Add(template);
			}

			// Calculate how many rows are required
			int itemCount = Math.Min(data.Count, MAX_ITEMS);
			// With empty data, (0 - 1) / columns truncates to 0, so requiredRows is 1 and the
			// first row stays attached if one exists.
			int requiredRows = (itemCount - 1) / columns + 1;
			// Start adding views from tableRows one by one until requiredRows is reached
			while (tableLayout.ChildCount < requiredRows && tableLayout.ChildCount < tableRows.Count)
				tableLayout.AddView(tableRows[tableLayout.ChildCount]);
			// If too many rows are present
			while (tableLayout.ChildCount > requiredRows)
				// Remove the last row from its parent including its child views
				tableLayout.RemoveViewAt(tableLayout.ChildCount - 1);

			// Resize last unfinished row
			if (itemCount % columns != 0)
			{
				// Fill it with placeholders
				int rowItems = itemCount % columns;
				var row2 = tableRows[requiredRows - 1];
				// Templates beyond the item count are taken out of the last row and replaced by
				// weighted placeholders. This keeps the filled cells the same width as cells in
				// full rows.
				while (row2.ChildCount > rowItems)
					row2.RemoveViewAt(row2.ChildCount - 1);
				for (int i = rowItems; i < columns; i++)
				{
					global::Android.Views.View placeholder = new global::Android.Views.View(tableLayout.Context);
					row2.AddView(placeholder, new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1, Column = columns });
				}
			}

			for (int i = 0; i < Math.Min(MAX_ITEMS, data.Count); i++)
				templates[i].DataBind(data[i], measureOnly);
		}

		/// <summary>
		/// Called when tap on cell ends
		/// </summary>
		public event Action<CMSListContent> OnSelectItem;
		void Select(View view)
		{
			view.Selected = true;
		}

		void Deselect(View view)
		{
			view.Selected = false;
		}

		/// <summary>
		/// The press rectangle and the outside flag are single fields shared by all items. Down
		/// selects the view and builds a square reaching 15 dp each side of the touch point. Move
		/// deselects once on leaving the square and reselects on return. Up deselects and clicks
		/// only if the finger ended inside. Cancel just deselects.
		/// </summary>
		private void OnTouchItem(object sender, View.TouchEventArgs e)
		{
			var view = (View)sender;
			if (e.Event.Action == MotionEventActions.Down)
			{
				var rectSize = (int)Util.ConvertValueToDimension(15f, ComplexUnitType.Dip);
				rectOfClickView = new Rect((int)e.Event.GetX() - rectSize,
											(int)e.Event.GetY() - rectSize,
											(int)e.Event.GetX() + rectSize,
											(int)e.Event.GetY() + rectSize);
				isFingerOutsideView = false;
				Select(view);
			}
			else if (e.Event.Action == MotionEventActions.Up)
			{
				Deselect(view);
				if (!isFingerOutsideView) itemClick(view, EventArgs.Empty);
			}
			else if (e.Event.Action == MotionEventActions.Cancel)
			{
				Deselect(view);
			}
			else if (e.Event.Action == MotionEventActions.Move)
			{
				if (rectOfClickView != null && rectOfClickView.Contains((int)e.Event.GetX(), (int)e.Event.GetY()))
				{

					if (isFingerOutsideView) Select(view);
					isFingerOutsideView = false;
				}
				else
				{
					if (!isFingerOutsideView) Deselect(view);
					isFingerOutsideView = true;
				}
			}
		}

		void itemClick(View view, EventArgs e)
		{
			// Maps the touched view back to its template; a view with no matching template raises
			// nothing.
			var template = templates.FirstOrDefault(i => i.VisualRoot == view);
			if (template != null)
				OnSelectItem?.Invoke(template.BoundObject);
		}
	}
}
