// Stand-in for Mono.Android's Android.Widget.AdapterView: a view whose children are the views that its adapter
// makes for the items in sight (GetView), with item clicks, long clicks and selection told to the listeners and
// the C# events, as on the device. A change of the adapter's data lays the children out again.
using System;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;
		public const long InvalidRowId = long.MinValue;

		IOnItemClickListener onItemClickListener;
		EventHandler<ItemClickEventArgs> itemClick;
		EventHandler<ItemLongClickEventArgs> itemLongClick;
		EventHandler<ItemSelectedEventArgs> itemSelected;
		View emptyView;
		AdapterDataSetObserver observer;

		protected AdapterView(Context context) : base(context)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AdapterView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The adapter, whatever its kind; AdapterView<T> types it.
		protected abstract IAdapter RawAdapter { get; set; }

		internal IAdapter CurrentAdapter
		{
			get { return RawAdapter; }
		}

		// Watches the adapter set: a change of its data lays the list out again.
		internal void WatchAdapter(IAdapter old, IAdapter adapter)
		{
			if (old != null && observer != null)
				old.UnregisterDataSetObserver(observer);
			observer = null;
			if (adapter != null)
			{
				observer = new AdapterDataSetObserver(this);
				adapter.RegisterDataSetObserver(observer);
			}
			DataChanged();
		}

		internal virtual void DataChanged()
		{
			UpdateEmptyStatus();
			RequestLayout();
		}

		public int Count
		{
			get { return RawAdapter != null ? RawAdapter.Count : 0; }
		}

		// The position of the first item whose view is a child now.
		public int FirstVisiblePosition { get; protected set; }

		public Java.Lang.Object GetItemAtPosition(int position)
		{
			IAdapter adapter = RawAdapter;
			return adapter == null || position < 0 || position >= adapter.Count ? null : adapter.GetItem(position);
		}

		public long GetItemIdAtPosition(int position)
		{
			IAdapter adapter = RawAdapter;
			return adapter == null || position < 0 || position >= adapter.Count ? InvalidRowId : adapter.GetItemId(position);
		}

		// The position of the item whose view holds this view, or InvalidPosition.
		public int GetPositionForView(View view)
		{
			View child = view;
			while (child != null && child.Parent != this)
				child = child.Parent as View;
			int index = child == null ? -1 : IndexOfChild(child);
			return index < 0 ? InvalidPosition : FirstVisiblePosition + index;
		}

		// Selection

		int selectedPosition = InvalidPosition;

		public virtual int SelectedItemPosition
		{
			get { return selectedPosition; }
		}

		public virtual long SelectedItemId
		{
			get { return GetItemIdAtPosition(selectedPosition); }
		}

		public virtual Java.Lang.Object SelectedItem
		{
			get { return GetItemAtPosition(selectedPosition); }
		}

		public virtual View SelectedView
		{
			get
			{
				int index = selectedPosition - FirstVisiblePosition;
				return index >= 0 && index < ChildCount ? GetChildAt(index) : null;
			}
		}

		public abstract void SetSelection(int position);

		// Moves the selection and tells the listeners when it changed.
		internal void SelectPosition(int position)
		{
			if (position >= Count)
				position = Count - 1;
			if (position == selectedPosition)
				return;
			selectedPosition = position;
			if (position == InvalidPosition)
				return;

			View view = SelectedView;
			long id = GetItemIdAtPosition(position);
			itemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
		}

		// Clicks on items

		public virtual bool PerformItemClick(View view, int position, long id)
		{
			if (onItemClickListener != null)
			{
				onItemClickListener.OnItemClick(this, view, position, id);
				return true;
			}
			if (itemClick != null)
			{
				itemClick(this, new ItemClickEventArgs(this, view, position, id));
				return true;
			}
			return false;
		}

		internal bool PerformItemLongClick(View view, int position, long id)
		{
			if (itemLongClick != null)
			{
				ItemLongClickEventArgs e = new ItemLongClickEventArgs(true, this, view, position, id);
				itemLongClick(this, e);
				return e.Handled;
			}
			return false;
		}

		// A tap on an item's view (or a view inside it) is a click on the item, as the list's touch handling makes
		// it; for the host, which clicks views.
		internal bool ClickItemContaining(View view)
		{
			int position = GetPositionForView(view);
			if (position == InvalidPosition || RawAdapter is IListAdapter && !((IListAdapter)RawAdapter).IsEnabled(position))
				return false;
			View item = GetChildAt(position - FirstVisiblePosition);
			return PerformItemClick(item, position, GetItemIdAtPosition(position));
		}

		// A finger lifted on an item clicks it; one held on it for the long-press timeout long-clicks it instead.
		public override bool OnTouchEvent(MotionEvent e)
		{
			View child = ChildAt(e.GetX(), e.GetY());
			if (e.Action == MotionEventActions.Down && child != null)
				PostLongPress(() => child.Parent == this, () =>
				{
					int position = GetPositionForView(child);
					return position != InvalidPosition && PerformItemLongClick(child, position, GetItemIdAtPosition(position));
				});
			else if (e.Action == MotionEventActions.Cancel)
				EndLongPress();
			if (e.Action != MotionEventActions.Up)
				return Enabled;
			if (EndLongPress())
				return true;
			return child != null && ClickItemContaining(child);
		}

		View ChildAt(float x, float y)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (x + ScrollX >= child.Left && x + ScrollX < child.Right && y + ScrollY >= child.Top && y + ScrollY < child.Bottom)
					return child;
			}
			return null;
		}

		public IOnItemClickListener OnItemClickListener
		{
			get { return onItemClickListener; }
			set
			{
				itemClick = null;
				onItemClickListener = value;
			}
		}

		public event EventHandler<ItemClickEventArgs> ItemClick
		{
			add
			{
				onItemClickListener = null;
				itemClick += value;
			}
			remove { itemClick -= value; }
		}

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick
		{
			add
			{
				itemLongClick += value;
				LongClickable = true;
			}
			remove { itemLongClick -= value; }
		}

		public event EventHandler<ItemSelectedEventArgs> ItemSelected
		{
			add
			{
				itemSelected += value;
			}
			remove { itemSelected -= value; }
		}

		// The empty view shows instead of the list while the adapter has no items.

		public View EmptyView
		{
			get { return emptyView; }
			set
			{
				emptyView = value;
				UpdateEmptyStatus();
			}
		}

		void UpdateEmptyStatus()
		{
			if (emptyView == null)
				return;
			bool empty = RawAdapter == null || RawAdapter.IsEmpty;
			emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
			Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
		}

		public override void AddView(View child)
		{
			throw new Java.Lang.UnsupportedOperationException("addView(View) is not supported in AdapterView");
		}

		public override void RemoveView(View child)
		{
			throw new Java.Lang.UnsupportedOperationException("removeView(View) is not supported in AdapterView");
		}

		public override void RemoveAllViews()
		{
			throw new Java.Lang.UnsupportedOperationException("removeAllViews() is not supported in AdapterView");
		}

		// The list's own handling of its children: laying them out adds and removes them.
		internal void AttachItem(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, @params);
		}

		internal void DetachAllItems()
		{
			for (int i = ChildCount - 1; i >= 0; i--)
				RemoveViewAt(i);
		}

		sealed class AdapterDataSetObserver : DataSetObserver
		{
			readonly AdapterView view;

			public AdapterDataSetObserver(AdapterView view)
			{
				this.view = view;
			}

			public override void OnChanged()
			{
				view.DataChanged();
			}

			public override void OnInvalidated()
			{
				view.DataChanged();
			}
		}

		public interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick(AdapterView parent, View view, int position, long id);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
			{
				Handled = handled;
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public bool Handled { get; set; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}
}
