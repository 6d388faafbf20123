using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace Pelvedor.Components.Views
{
	/// <summary>
	/// View pager that can be stacked among other views: when its height is not fixed it takes the
	/// height of its tallest page, so it can sit in a vertical list or a wrap-content frame. Swiping
	/// can be switched off (PagingEnabled), e.g. while a side menu is open.
	/// </summary>
	internal class StackedViewPager : ViewPager
	{
		public StackedViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public StackedViewPager(Context context) : base(context)
		{
		}

		public StackedViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// When false the pager ignores swipes; pages still change through CurrentItem.
		/// </summary>
		public bool PagingEnabled { get; set; } = true;

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return PagingEnabled && base.OnInterceptTouchEvent(ev);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			return PagingEnabled && base.OnTouchEvent(e);
		}

		/// <summary>
		/// With a scroll duration of 0 (AndroidExtensions.SetScrollDuration) page changes jump
		/// instead of scrolling.
		/// </summary>
		public override void SetCurrentItem(int item, bool smoothScroll)
		{
			base.SetCurrentItem(item, smoothScroll && this.GetScrollDuration() != 0);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Exactly)
			{
				int height = 0;
				int unspecified = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
				for (int i = 0; i < ChildCount; i++)
				{
					var child = GetChildAt(i);
					if (child.Visibility == ViewStates.Gone)
						continue;
					child.Measure(widthMeasureSpec, unspecified);
					height = Math.Max(height, child.MeasuredHeight);
				}
				height += PaddingTop + PaddingBottom;
				if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.AtMost)
					height = Math.Min(height, MeasureSpec.GetSize(heightMeasureSpec));
				heightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
			}
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
	}
}
