// Stand-in for the support library's Android.Support.V4.View.ViewPager: a view group that shows one page of its adapter
// at a time. It holds the current page and OffscreenPageLimit pages on each side as its children (the adapter puts
// them in, directly or through fragments), tells its listeners when the page changes, and applies the page
// transformer to each page by its distance from the current one; the pages are laid out side by side. A finger dragged sideways past the touch slop drags
// the pages (a drag inside a page becomes the pager's), and lifted it settles on the next page when the drag went half
// a page or more, as a fake drag does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
	public partial class ViewPager : ViewGroup
	{
		public const int ScrollStateIdle = 0;
		public const int ScrollStateDragging = 1;
		public const int ScrollStateSettling = 2;

		sealed class ItemInfo
		{
			public Java.Lang.Object Object;
			public int Position;
		}

		readonly List<ItemInfo> items = new List<ItemInfo>();
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
		IOnPageChangeListener onPageChangeListener;
		IPageTransformer pageTransformer;
		PagerAdapter adapter;
		int curItem;
		int offscreenPageLimit = 1;
		bool populating;
		// As on the device, the pages are made at the first measure: an adapter or page set before it waits for it.
		bool firstLayout = true;
		bool fakeDragging;
		float fakeDragOffset;

		public ViewPager(Context context) : base(context)
		{
		}

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				if (adapter != null)
				{
					adapter.DataSetChanged -= OnAdapterDataSetChanged;
					adapter.StartUpdate(this);
					foreach (ItemInfo item in items)
						adapter.DestroyItem(this, item.Position, item.Object);
					adapter.FinishUpdate(this);
					items.Clear();
					curItem = 0;
				}
				adapter = value;
				if (adapter != null)
				{
					adapter.DataSetChanged += OnAdapterDataSetChanged;
					if (!firstLayout)
						Populate();
				}
			}
		}

		public virtual int CurrentItem
		{
			get { return curItem; }
			set { SetCurrentItem(value, false); }
		}

		public int OffscreenPageLimit
		{
			get { return offscreenPageLimit; }
			set
			{
				offscreenPageLimit = Math.Max(1, value);
				Populate();
			}
		}

		public int PageMargin { get; set; }

		public bool IsFakeDragging
		{
			get { return fakeDragging; }
		}

		public virtual void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count <= 0)
				return;
			item = Math.Max(0, Math.Min(item, adapter.Count - 1));
			if (item == curItem && items.Count > 0)
				return;
			bool selectionChanged = item != curItem;
			curItem = item;
			if (firstLayout)
			{
				if (selectionChanged)
					DispatchSelected(item);
				return;
			}
			Populate();
			DispatchScrolled(item, 0f, 0);
			if (selectionChanged)
				DispatchSelected(item);
		}

		public void SetOnPageChangeListener(IOnPageChangeListener listener)
		{
			onPageChangeListener = listener;
		}

		public void AddOnPageChangeListener(IOnPageChangeListener listener)
		{
			listeners.Add(listener);
		}

		public void RemoveOnPageChangeListener(IOnPageChangeListener listener)
		{
			listeners.Remove(listener);
		}

		public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer)
		{
			pageTransformer = transformer;
			TransformPages(0f);
		}

		public bool BeginFakeDrag()
		{
			fakeDragging = true;
			fakeDragOffset = 0f;
			DispatchScrollState(ScrollStateDragging);
			return true;
		}

		// Drags by xOffset pixels: a negative offset moves towards the next page, as a finger moving left does.
		public void FakeDragBy(float xOffset)
		{
			if (!fakeDragging)
				throw new Java.Lang.IllegalStateException("No fake drag in progress. Call beginFakeDrag first.");
			if (adapter == null)
				return;
			int width = Math.Max(1, Width);
			float scrolled = Math.Max(-curItem, Math.Min(adapter.Count - 1 - curItem, -(fakeDragOffset + xOffset) / width));
			fakeDragOffset = -scrolled * width;
			int position = curItem + (int)Math.Floor(scrolled);
			float positionOffset = scrolled - (float)Math.Floor(scrolled);
			DispatchScrolled(position, positionOffset, (int)(positionOffset * width));
			TransformPages(scrolled);
		}

		float downX, downY, lastX;
		bool dragging;

		public override bool OnInterceptTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				downX = lastX = e.GetX();
				downY = e.GetY();
				dragging = false;
			}
			else if (e.Action == MotionEventActions.Move)
				StartDrag(e);
			return dragging;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (adapter == null || adapter.Count == 0)
				return false;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					downX = lastX = e.GetX();
					downY = e.GetY();
					break;
				case MotionEventActions.Move:
					StartDrag(e);
					if (dragging)
					{
						FakeDragBy(e.GetX() - lastX);
						lastX = e.GetX();
					}
					break;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					if (dragging)
					{
						if (e.Action == MotionEventActions.Up)
							FakeDragBy(e.GetX() - lastX);
						dragging = false;
						EndFakeDrag();
					}
					break;
			}
			return true;
		}

		// A move further sideways than the touch slop, and more sideways than down, starts dragging the pages.
		void StartDrag(MotionEvent e)
		{
			float dx = Math.Abs(e.GetX() - downX);
			if (dragging || adapter == null || dx <= ViewConfiguration.Get(Context).ScaledTouchSlop || dx <= Math.Abs(e.GetY() - downY))
				return;
			dragging = true;
			lastX = downX;
			BeginFakeDrag();
		}

		public void EndFakeDrag()
		{
			if (!fakeDragging)
				throw new Java.Lang.IllegalStateException("No fake drag in progress. Call beginFakeDrag first.");
			fakeDragging = false;
			int pages = (int)Math.Round(-fakeDragOffset / Math.Max(1, Width), MidpointRounding.AwayFromZero);
			fakeDragOffset = 0f;
			DispatchScrollState(ScrollStateSettling);
			if (pages != 0)
				SetCurrentItem(curItem + pages, true);
			else
				TransformPages(0f);
			DispatchScrollState(ScrollStateIdle);
		}

		void OnAdapterDataSetChanged()
		{
			if (adapter == null)
				return;
			int count = adapter.Count;
			int newCurItem = curItem;
			bool needPopulate = items.Count < offscreenPageLimit * 2 + 1 && items.Count < count;
			bool updating = false;
			foreach (ItemInfo item in items.ToList())
			{
				int newPos = adapter.GetItemPosition(item.Object);
				if (newPos == PagerAdapter.PositionUnchanged)
					continue;
				if (newPos == PagerAdapter.PositionNone)
				{
					items.Remove(item);
					if (!updating)
					{
						adapter.StartUpdate(this);
						updating = true;
					}
					adapter.DestroyItem(this, item.Position, item.Object);
					needPopulate = true;
					if (curItem == item.Position)
						newCurItem = Math.Max(0, Math.Min(curItem, count - 1));
					continue;
				}
				if (item.Position != newPos)
				{
					if (item.Position == curItem)
						newCurItem = newPos;
					item.Position = newPos;
					needPopulate = true;
				}
			}
			if (updating)
				adapter.FinishUpdate(this);
			items.Sort((a, b) => a.Position.CompareTo(b.Position));
			if (needPopulate)
			{
				bool selectionChanged = newCurItem != curItem;
				curItem = count > 0 ? Math.Max(0, Math.Min(newCurItem, count - 1)) : 0;
				Populate();
				if (selectionChanged && count > 0)
					DispatchSelected(curItem);
			}
		}

		// As a device's ViewPager, it takes the room it is given (wrap_content as much as match_parent) and measures each
		// page to exactly that room, less its padding, and its adapter's share of the width.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));
			if (firstLayout)
			{
				firstLayout = false;
				Populate();
			}
			int width = MeasuredWidth - PaddingLeft - PaddingRight, height = MeasuredHeight - PaddingTop - PaddingBottom;
			for (int i = 0; i < ChildCount; i++)
			{
				global::Android.Views.View child = GetChildAt(i);
				ItemInfo item = adapter == null ? null : items.FirstOrDefault(it => adapter.IsViewFromObject(child, it.Object));
				if (child.Visibility != ViewStates.Gone)
					child.Measure(MeasureSpec.MakeMeasureSpec((int)(width * (item == null ? 1 : adapter.GetPageWidth(item.Position))), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
			}
		}

		void Populate()
		{
			if (adapter == null || populating)
				return;
			populating = true;
			try
			{
				int count = adapter.Count;
				adapter.StartUpdate(this);
				int start = Math.Max(0, curItem - offscreenPageLimit);
				int end = Math.Min(count - 1, curItem + offscreenPageLimit);
				foreach (ItemInfo item in items.ToList())
				{
					if (item.Position >= start && item.Position <= end)
						continue;
					items.Remove(item);
					adapter.DestroyItem(this, item.Position, item.Object);
				}
				if (count > 0)
				{
					AddItem(curItem);
					for (int distance = 1; distance <= offscreenPageLimit; distance++)
					{
						if (curItem - distance >= start)
							AddItem(curItem - distance);
						if (curItem + distance <= end)
							AddItem(curItem + distance);
					}
					ItemInfo current = items.FirstOrDefault(i => i.Position == curItem);
					adapter.SetPrimaryItem(this, curItem, current?.Object);
				}
				adapter.FinishUpdate(this);
			}
			finally
			{
				populating = false;
			}
			TransformPages(0f);
		}

		void AddItem(int position)
		{
			if (items.Any(i => i.Position == position))
				return;
			ItemInfo item = new ItemInfo { Position = position, Object = adapter.InstantiateItem(this, position) };
			items.Add(item);
			items.Sort((a, b) => a.Position.CompareTo(b.Position));
		}

		// As on a device, the pages stand side by side a page's width (and margin) apart, the current one in view: a tap
		// lands on the page shown.
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				global::Android.Views.View child = GetChildAt(i);
				ItemInfo item = adapter == null ? null : items.FirstOrDefault(it => adapter.IsViewFromObject(child, it.Object));
				int x = PaddingLeft + (item == null ? 0 : (item.Position - curItem) * (r - l + PageMargin));
				child.Layout(x, PaddingTop, x + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
			}
		}

		// Calls the transformer for each page with its place relative to the screen: 0 shown, -1 one page to the left.
		void TransformPages(float scrolled)
		{
			if (pageTransformer == null || adapter == null)
				return;
			for (int i = 0; i < ChildCount; i++)
			{
				global::Android.Views.View child = GetChildAt(i);
				ItemInfo item = items.FirstOrDefault(it => adapter.IsViewFromObject(child, it.Object));
				if (item != null)
					pageTransformer.TransformPage(child, item.Position - curItem - scrolled);
			}
		}

		void DispatchScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			OnPageScrolled(position, positionOffset, positionOffsetPixels);
		}

		// As on the device, a subclass that overrides this must call it, or the listeners hear nothing.
		protected virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			onPageChangeListener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);
			foreach (IOnPageChangeListener listener in listeners.ToList())
				listener.OnPageScrolled(position, positionOffset, positionOffsetPixels);
			PageScrolled?.Invoke(this, new PageScrolledEventArgs(position, positionOffset, positionOffsetPixels));
		}

		void DispatchSelected(int position)
		{
			onPageChangeListener?.OnPageSelected(position);
			foreach (IOnPageChangeListener listener in listeners.ToList())
				listener.OnPageSelected(position);
			PageSelected?.Invoke(this, new PageSelectedEventArgs(position));
		}

		void DispatchScrollState(int state)
		{
			onPageChangeListener?.OnPageScrollStateChanged(state);
			foreach (IOnPageChangeListener listener in listeners.ToList())
				listener.OnPageScrollStateChanged(state);
			PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(state));
		}

		public interface IOnPageChangeListener : IJavaObject
		{
			void OnPageScrollStateChanged(int state);

			void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

			void OnPageSelected(int position);
		}

		public interface IPageTransformer : IJavaObject
		{
			void TransformPage(global::Android.Views.View page, float position);
		}

		public class PageScrollStateChangedEventArgs : EventArgs
		{
			public PageScrollStateChangedEventArgs(int state)
			{
				State = state;
			}

			public int State { get; private set; }
		}

		public class PageScrolledEventArgs : EventArgs
		{
			public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
			{
				Position = position;
				PositionOffset = positionOffset;
				PositionOffsetPixels = positionOffsetPixels;
			}

			public int Position { get; private set; }

			public float PositionOffset { get; private set; }

			public int PositionOffsetPixels { get; private set; }
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; private set; }
		}
	}
}
