// Stand-in for Mono.Android's Android.Widget.ScrollView: one child, as tall as it likes, seen through the view's
// height; scrolling keeps within the child.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
				FillViewport = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "fillViewport", false);
		}

		public ScrollView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public bool FillViewport { get; set; }

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			if (ChildCount > 0)
				throw new Java.Lang.IllegalStateException("ScrollView can host only one direct child");
			base.AddView(child, index, @params);
		}

		// The child is measured without a height limit, or at least as tall as the view when FillViewport is set.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			View child = GetChildAt(0);
			if (child == null || child.Visibility == ViewStates.Gone)
				return;
			int width = MeasuredWidth - PaddingLeft - PaddingRight;
			child.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, width), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
			int viewport = MeasuredHeight - PaddingTop - PaddingBottom;
			if (FillViewport && MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Unspecified && child.MeasuredHeight < viewport)
				child.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, width), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(viewport, MeasureSpecMode.Exactly));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			ScrollTo(ScrollX, ScrollY);
		}

		int MaxScrollY
		{
			get
			{
				View child = GetChildAt(0);
				return child == null ? 0 : Math.Max(0, child.Height - (Height - PaddingTop - PaddingBottom));
			}
		}

		public override void ScrollTo(int x, int y)
		{
			base.ScrollTo(0, Math.Max(0, Math.Min(y, MaxScrollY)));
		}

		public void SmoothScrollTo(int x, int y)
		{
			ScrollTo(x, y);
		}

		public bool FullScroll(FocusSearchDirection direction)
		{
			int target = direction == FocusSearchDirection.Down ? MaxScrollY : 0;
			bool moved = target != ScrollY;
			ScrollTo(0, target);
			return moved;
		}
	}
}
