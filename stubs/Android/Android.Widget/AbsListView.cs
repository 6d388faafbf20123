// Stand-in for Mono.Android's Android.Widget.AbsListView: a scrolling list of item views. Laying it out asks the
// adapter for the views of the items that fit, from FirstVisiblePosition on (rows of Columns items), handing back
// views of the same type to reuse as the device's recycler does; scrolling moves FirstVisiblePosition.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		readonly Dictionary<int, List<View>> scrap = new Dictionary<int, List<View>>();
		EventHandler<ScrollEventArgs> scroll;
		int reportedFirst = -1, reportedCount = -1, reportedTotal = -1;

		protected AbsListView(Context context) : base(context)
		{
		}

		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AbsListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		IListAdapter adapter;

		public override IListAdapter Adapter
		{
			get { return adapter; }
			set
			{
				IListAdapter old = adapter;
				adapter = value;
				FirstVisiblePosition = 0;
				// As on a device, the views of the old adapter's items are dropped, not handed to the new one.
				scrap.Clear();
				DetachAllItems();
				WatchAdapter(old, value);
			}
		}

		public void SetAdapter(IListAdapter adapter)
		{
			Adapter = adapter;
		}

		public Drawable Selector { get; set; }

		public Color CacheColorHint { get; set; }

		public TranscriptMode TranscriptMode { get; set; }

		// Items side by side in a row: 1 for a list, the number of columns for a grid.
		internal virtual int Columns
		{
			get { return 1; }
		}

		internal virtual int RowSpacing
		{
			get { return 0; }
		}

		internal virtual int ColumnSpacing
		{
			get { return 0; }
		}

		internal override void DataChanged()
		{
			int count = Count;
			if (FirstVisiblePosition >= count)
				FirstVisiblePosition = Math.Max(0, count - 1);
			base.DataChanged();
		}

		// The view of an item, reusing a view of its type from the last layout.
		View ObtainView(int position)
		{
			IListAdapter adapter = Adapter;
			int type = adapter.GetItemViewType(position);
			// As a device's recycler does, a view comes back to the position it showed, else the view put aside first.
			List<View> views;
			View convert = type >= 0 && scrap.TryGetValue(type, out views) && views.Count > 0 ? views.Find(v => (v.LayoutParameters as LayoutParams)?.Position == position) ?? views[0] : null;
			if (convert != null)
				scrap[type].Remove(convert);
			View child = adapter.GetView(position, convert, this);
			if (child == null)
				throw new Java.Lang.NullPointerException("The adapter returned a null view for position " + position);
			// A second wrapper over a view (BaseView.GetInstance) stands for that view, as on a device where both are one Java object.
			if (child.JavaObject is View view)
				child = view;
			LayoutParams lp = child.LayoutParameters as LayoutParams;
			if (lp == null)
			{
				lp = child.LayoutParameters != null ? new LayoutParams(child.LayoutParameters) : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 0);
				child.LayoutParameters = lp;
			}
			lp.ViewType = type;
			lp.Position = position;
			return child;
		}

		int ColumnWidth(int width)
		{
			int columns = Columns;
			return Math.Max(0, (width - PaddingLeft - PaddingRight - ColumnSpacing * (columns - 1)) / columns);
		}

		void MeasureItem(View child, int columnWidth)
		{
			ViewGroup.LayoutParams lp = child.LayoutParameters;
			int widthSpec = Columns == 1 && lp.Width >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Width, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(columnWidth, MeasureSpecMode.Exactly);
			int heightSpec = lp.Height >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			child.Measure(widthSpec, heightSpec);
		}

		// Unless the height is fixed, the list is as tall as its rows (at most the height it is allowed).
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? SuggestedMinimumWidth : MeasureSpec.GetSize(widthMeasureSpec);
			int height = MeasureSpec.GetSize(heightMeasureSpec);
			if (MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Exactly && Adapter != null)
			{
				int total = PaddingTop + PaddingBottom, limit = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.AtMost ? height : int.MaxValue;
				int columnWidth = ColumnWidth(width);
				for (int position = 0; position < Count && total < limit; position += Columns)
				{
					int rowHeight = 0;
					for (int column = 0; column < Columns && position + column < Count; column++)
					{
						View child = ObtainView(position + column);
						MeasureItem(child, columnWidth);
						rowHeight = Math.Max(rowHeight, child.MeasuredHeight);
						Recycle(child);
					}
					total += rowHeight + (position > 0 ? RowSpacing : 0);
				}
				height = Math.Min(total, limit);
			}
			else if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified)
				height = PaddingTop + PaddingBottom;
			SetMeasuredDimension(width, Math.Max(height, SuggestedMinimumHeight));
		}

		void Recycle(View child)
		{
			LayoutParams lp = child.LayoutParameters as LayoutParams;
			int type = lp != null ? lp.ViewType : 0;
			if (type < 0)
				return;
			List<View> views;
			if (!scrap.TryGetValue(type, out views))
				scrap[type] = views = new List<View>();
			if (!views.Contains(child))
				views.Add(child);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			for (int i = 0; i < ChildCount; i++)
				Recycle(GetChildAt(i));
			DetachAllItems();
			if (Adapter == null)
				return;
			int bottom = b - t - PaddingBottom;
			int columnWidth = ColumnWidth(r - l);
			int y = PaddingTop;
			for (int position = FirstVisiblePosition; position < Count && y < bottom; position += Columns)
			{
				int rowHeight = 0;
				int x = PaddingLeft;
				for (int column = 0; column < Columns && position + column < Count; column++)
				{
					View child = ObtainView(position + column);
					if (child.Parent != null)
						((ViewGroup)child.Parent).RemoveView(child);
					AttachItem(child, -1, child.LayoutParameters);
					MeasureItem(child, columnWidth);
					child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
					rowHeight = Math.Max(rowHeight, child.MeasuredHeight);
					x += columnWidth + ColumnSpacing;
				}
				y += rowHeight + RowSpacing;
			}
			ReportScroll();
		}

		void ReportScroll()
		{
			int first = FirstVisiblePosition, count = ChildCount, total = Count;
			if (first == reportedFirst && count == reportedCount && total == reportedTotal)
				return;
			reportedFirst = first;
			reportedCount = count;
			reportedTotal = total;
			scroll?.Invoke(this, new ScrollEventArgs(this, first, count, total));
		}

		// Scrolling: the item at the position comes to the top, as far as there are items below it.

		public override void SetSelection(int position)
		{
			ScrollToPosition(position);
			SelectPosition(position);
		}

		public void SetSelectionFromTop(int position, int y)
		{
			ScrollToPosition(position);
		}

		void ScrollToPosition(int position)
		{
			int first = Math.Max(0, Math.Min(position, Count - 1));
			if (first == FirstVisiblePosition)
				return;
			FirstVisiblePosition = first;
			RequestLayout();
			if (Width > 0)
				Layout(Left, Top, Right, Bottom);
		}

		public event EventHandler<ScrollEventArgs> Scroll
		{
			add
			{
				scroll += value;
			}
			remove { scroll -= value; }
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 0);
		}

		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			return new LayoutParams(Context, attrs);
		}

		protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return new LayoutParams(p);
		}

		protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View = view;
				FirstVisibleItem = firstVisibleItem;
				VisibleItemCount = visibleItemCount;
				TotalItemCount = totalItemCount;
			}

			public AbsListView View { get; private set; }
			public int FirstVisibleItem { get; private set; }
			public int VisibleItemCount { get; private set; }
			public int TotalItemCount { get; private set; }
		}

		// The parameters of an item view: its size and the adapter's view type for it.
		public new partial class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h)
			{
			}

			public LayoutParams(int w, int h, int viewType) : base(w, h)
			{
				ViewType = viewType;
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public int ViewType { get; set; }

			// The position of the item that the view shows.
			internal int Position { get; set; } = -1;
		}
	}
}
