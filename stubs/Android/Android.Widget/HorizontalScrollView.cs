// Stand-in for Mono.Android's Android.Widget.HorizontalScrollView: one child, as wide as it likes, seen through the
// view's width; scrolling keeps within the child.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context)
		{
		}

		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			if (ChildCount > 0)
				throw new Java.Lang.IllegalStateException("HorizontalScrollView can host only one direct child");
			base.AddView(child, index, @params);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			View child = GetChildAt(0);
			if (child != null && child.Visibility != ViewStates.Gone)
				child.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
					MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom), MeasureSpecMode.Exactly));
		}

		public override void ScrollTo(int x, int y)
		{
			View child = GetChildAt(0);
			int max = child == null ? 0 : Math.Max(0, child.Width - (Width - PaddingLeft - PaddingRight));
			base.ScrollTo(Math.Max(0, Math.Min(x, max)), 0);
		}

		public void SmoothScrollTo(int x, int y)
		{
			ScrollTo(x, y);
		}

		public bool FullScroll(FocusSearchDirection direction)
		{
			int before = ScrollX;
			ScrollTo(direction == FocusSearchDirection.Right ? int.MaxValue : 0, 0);
			return ScrollX != before;
		}
	}
}
