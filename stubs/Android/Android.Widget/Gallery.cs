// Stand-in for Mono.Android's Android.Widget.Gallery: items in a horizontal strip with the selected one in the
// middle; a fling moves the selection.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class Gallery : AbsSpinner, GestureDetector.IOnGestureListener
	{
		public Gallery(Context context) : base(context)
		{
		}

		public Gallery(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Gallery(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected Gallery(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		GestureDetector gestures;

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (gestures == null)
				gestures = new GestureDetector(Context, this);
			return gestures.OnTouchEvent(e);
		}

		public virtual bool OnDown(MotionEvent e)
		{
			return true;
		}

		// A fling to the left shows the next item, to the right the one before.
		public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
		{
			int next = SelectedItemPosition + (velocityX < 0 ? 1 : -1);
			if (next < 0 || next >= Count)
				return false;
			SetSelection(next);
			return true;
		}

		public virtual void OnLongPress(MotionEvent e)
		{
		}

		public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
		{
			return true;
		}

		public virtual void OnShowPress(MotionEvent e)
		{
		}

		public virtual bool OnSingleTapUp(MotionEvent e)
		{
			return SelectedItemPosition != InvalidPosition && PerformItemClick(SelectedView, SelectedItemPosition, SelectedItemId);
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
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

		// The parameters of an item of a Gallery.
		public new partial class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h)
			{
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
		}
	}
}
