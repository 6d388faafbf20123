// Stand-in for Mono.Android's Android.Widget.FrameLayout: children stacked on one another, each placed in the
// frame by its layout gravity.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			return new LayoutParams(Context, attrs);
		}

		protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is MarginLayoutParams ? new LayoutParams((MarginLayoutParams)p) : new LayoutParams(p);
		}

		protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			int parentLeft = PaddingLeft, parentRight = right - left - PaddingRight;
			int parentTop = PaddingTop, parentBottom = bottom - top - PaddingBottom;
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (child.Visibility == ViewStates.Gone)
					continue;
				LayoutParams lp = child.LayoutParameters as LayoutParams;
				GravityFlags gravity = lp != null && lp.Gravity != (GravityFlags)(-1) ? lp.Gravity : GravityFlags.Top | GravityFlags.Start;
				int leftMargin = lp != null ? lp.LeftMargin : 0, rightMargin = lp != null ? lp.RightMargin : 0;
				int topMargin = lp != null ? lp.TopMargin : 0, bottomMargin = lp != null ? lp.BottomMargin : 0;
				int width = child.MeasuredWidth, height = child.MeasuredHeight;
				int x, y;
				switch (gravity & GravityFlags.HorizontalGravityMask)
				{
					case GravityFlags.CenterHorizontal:
						x = parentLeft + (parentRight - parentLeft - width) / 2 + leftMargin - rightMargin;
						break;
					case GravityFlags.Right:
						x = parentRight - width - rightMargin;
						break;
					default:
						x = parentLeft + leftMargin;
						break;
				}
				switch (gravity & GravityFlags.VerticalGravityMask)
				{
					case GravityFlags.CenterVertical:
						y = parentTop + (parentBottom - parentTop - height) / 2 + topMargin - bottomMargin;
						break;
					case GravityFlags.Bottom:
						y = parentBottom - height - bottomMargin;
						break;
					default:
						y = parentTop + topMargin;
						break;
				}
				child.Layout(x, y, x + width, y + height);
			}
		}

		// The parameters of a child of a FrameLayout: its size, margins and gravity in the frame.
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
			{
				Gravity = gravity;
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(MarginLayoutParams source) : base(source)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(LayoutParams source) : base(source)
			{
				Gravity = source.Gravity;
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				Gravity = LayoutInflater.Gravity(attrs, "layout_gravity", (GravityFlags)(-1));
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public GravityFlags Gravity { get; set; }
		}
	}
}
