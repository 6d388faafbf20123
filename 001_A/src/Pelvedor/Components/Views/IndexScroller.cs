using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Components.Views
{
	/// <summary>
	/// The letter index beside a list: one label per section of the list's adapter, top to
	/// bottom. Touching or dragging over a label scrolls the grid to the first item of that section.
	/// </summary>
	internal class IndexScroller : LinearLayout
	{
		readonly AdvancedGridView grid;
		ISectionIndexer indexer;

		public IndexScroller(Context context, AdvancedGridView grid) : base(context)
		{
			this.grid = grid;
			Orientation = Orientation.Vertical;
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
		}

		/// <summary>Takes the sections of the adapter as the index's labels.</summary>
		internal void SetAdapter(ISectionIndexer adapter)
		{
			indexer = adapter;
			RemoveAllViews();
			var sections = adapter == null ? null : adapter.GetSections();
			if (sections == null)
				return;
			foreach (var section in sections)
			{
				var label = new TextView(Context) { Text = section == null ? string.Empty : section.ToString(), Gravity = GravityFlags.Center };
				AddView(label, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, 0, 1f));
			}
		}

		/// <summary>Makes the index visible in front of the list.</summary>
		internal void Show()
		{
			Visibility = ViewStates.Visible;
			BringToFront();
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			int count = ChildCount;
			if (indexer == null || count == 0 || Height <= 0)
				return base.OnTouchEvent(e);
			var action = e.ActionMasked;
			if (action != MotionEventActions.Down && action != MotionEventActions.Move)
				return action == MotionEventActions.Up;
			int section = Math.Max(0, Math.Min(count - 1, (int)(e.GetY() * count / Height)));
			grid.SetSelection(indexer.GetPositionForSection(section));
			return true;
		}
	}
}
