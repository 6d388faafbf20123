// Stand-in for Mono.Android's Android.Widget.AbsoluteLayout: children placed at the x and y of their layout
// parameters (the base of WebView).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context) : base(context)
		{
		}

		public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (child.Visibility == ViewStates.Gone)
					continue;
				LayoutParams lp = child.LayoutParameters as LayoutParams;
				int x = PaddingLeft + (lp != null ? lp.X : 0), y = PaddingTop + (lp != null ? lp.Y : 0);
				child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
			}
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0, 0);
		}

		protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams ? p : new LayoutParams(p);
		}

		// The parameters of a child: its size and where it sits.
		public new partial class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height, int x, int y) : base(width, height)
			{
				X = x;
				Y = y;
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public int X { get; set; }

			public int Y { get; set; }
		}
	}
}
