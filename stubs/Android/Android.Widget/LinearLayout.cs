// Stand-in for Mono.Android's Android.Widget.LinearLayout: children in one row or one column; the room left over
// is shared among the children by their weights, as on the device.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class LinearLayout : ViewGroup
	{
		Orientation orientation;
		GravityFlags gravity = GravityFlags.Start | GravityFlags.Top;

		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs == null)
				return;
			if (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "orientation") == "vertical")
				orientation = Orientation.Vertical;
			gravity = LayoutInflater.Gravity(attrs, "gravity", gravity);
			WeightSum = attrs.GetAttributeFloatValue(LayoutInflater.AndroidNamespace, "weightSum", -1f);
		}

		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// A second wrapper over a linear layout in the tree acts on it (see View.Peer).
		LinearLayout Linear
		{
			get { return Peer as LinearLayout; }
		}

		public virtual Orientation Orientation
		{
			get { return Linear?.Orientation ?? orientation; }
			set
			{
				if (Linear != null)
				{
					Linear.Orientation = value;
					return;
				}
				orientation = value;
				RequestLayout();
			}
		}

		public void SetOrientation(Orientation orientation)
		{
			Orientation = orientation;
		}

		public float WeightSum
		{
			get { return Linear?.WeightSum ?? weightSum; }
			set { if (Linear != null) Linear.WeightSum = value; else weightSum = value; }
		}
		float weightSum = -1f;

		public GravityFlags Gravity
		{
			get { return Linear?.Gravity ?? gravity; }
			set { SetGravity(value); }
		}

		public virtual void SetGravity(GravityFlags gravity)
		{
			if (Linear != null)
			{
				Linear.SetGravity(gravity);
				return;
			}
			if ((gravity & GravityFlags.RelativeHorizontalGravityMask) == 0)
				gravity |= GravityFlags.Start;
			if ((gravity & GravityFlags.VerticalGravityMask) == 0)
				gravity |= GravityFlags.Top;
			this.gravity = gravity;
			RequestLayout();
		}

		public void SetHorizontalGravity(GravityFlags horizontalGravity)
		{
			SetGravity((gravity & ~GravityFlags.RelativeHorizontalGravityMask) | (horizontalGravity & GravityFlags.RelativeHorizontalGravityMask));
		}

		public ShowDividers ShowDividers { get; set; }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return orientation == Orientation.Horizontal
				? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				: new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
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

		// Measures the children along the orientation, then shares what is left of an exact size by weight.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			bool vertical = orientation == Orientation.Vertical;
			int mainSpec = vertical ? heightMeasureSpec : widthMeasureSpec;
			int crossSpec = vertical ? widthMeasureSpec : heightMeasureSpec;
			int padMain = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
			int padCross = vertical ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
			int used = 0, cross = 0;
			float totalWeight = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (child.Visibility == ViewStates.Gone)
					continue;
				LayoutParams lp = Params(child);
				totalWeight += lp.Weight;
				int marginMain = vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
				int marginCross = vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
				int mainSize = vertical ? lp.Height : lp.Width;
				int childMainSpec = MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Exactly && lp.Weight > 0 && mainSize == 0
					? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
					: GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(mainSpec) - used), MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Unspecified ? MeasureSpecMode.Unspecified : MeasureSpecMode.AtMost), padMain + marginMain, mainSize == ViewGroup.LayoutParams.MatchParent ? ViewGroup.LayoutParams.WrapContent : mainSize);
				int childCrossSpec = GetChildMeasureSpec(crossSpec, padCross + marginCross, vertical ? lp.Width : lp.Height);
				if (vertical)
					child.Measure(childCrossSpec, childMainSpec);
				else
					child.Measure(childMainSpec, childCrossSpec);
				used += (vertical ? child.MeasuredHeight : child.MeasuredWidth) + marginMain;
				cross = Math.Max(cross, (vertical ? child.MeasuredWidth : child.MeasuredHeight) + marginCross);
			}
			int mainTotal = ResolveSize(Math.Max(used + padMain, vertical ? SuggestedMinimumHeight : SuggestedMinimumWidth), mainSpec);
			int remaining = mainTotal - padMain - used;
			if (totalWeight > 0 && remaining != 0 && MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified)
			{
				float weightSum = WeightSum > 0 ? WeightSum : totalWeight;
				for (int i = 0; i < ChildCount; i++)
				{
					View child = GetChildAt(i);
					LayoutParams lp = Params(child);
					if (child.Visibility == ViewStates.Gone || lp.Weight <= 0)
						continue;
					int share = (int)(remaining * lp.Weight / weightSum);
					remaining -= share;
					weightSum -= lp.Weight;
					int size = Math.Max(0, (vertical ? child.MeasuredHeight : child.MeasuredWidth) + share);
					int exact = MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
					int childCrossSpec = GetChildMeasureSpec(crossSpec, padCross + (vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin), vertical ? lp.Width : lp.Height);
					if (vertical)
						child.Measure(childCrossSpec, exact);
					else
						child.Measure(exact, childCrossSpec);
				}
			}
			int crossTotal = ResolveSize(Math.Max(cross + padCross, vertical ? SuggestedMinimumWidth : SuggestedMinimumHeight), crossSpec);
			if (vertical)
				SetMeasuredDimension(crossTotal, mainTotal);
			else
				SetMeasuredDimension(mainTotal, crossTotal);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			bool vertical = orientation == Orientation.Vertical;
			int used = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (child.Visibility != ViewStates.Gone)
					used += vertical ? child.MeasuredHeight + Params(child).TopMargin + Params(child).BottomMargin : child.MeasuredWidth + Params(child).LeftMargin + Params(child).RightMargin;
			}
			int free = vertical ? b - t - PaddingTop - PaddingBottom - used : r - l - PaddingLeft - PaddingRight - used;
			GravityFlags mainGravity = vertical ? gravity & GravityFlags.VerticalGravityMask : gravity & GravityFlags.HorizontalGravityMask;
			int position = (vertical ? PaddingTop : PaddingLeft)
				+ (mainGravity == GravityFlags.CenterVertical || mainGravity == GravityFlags.CenterHorizontal ? free / 2
				: mainGravity == GravityFlags.Bottom || mainGravity == GravityFlags.Right ? free : 0);
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				if (child.Visibility == ViewStates.Gone)
					continue;
				LayoutParams lp = Params(child);
				GravityFlags childGravity = lp.Gravity != (GravityFlags)(-1) ? lp.Gravity : gravity;
				int w = child.MeasuredWidth, h = child.MeasuredHeight;
				if (vertical)
				{
					int space = r - l - PaddingLeft - PaddingRight - w - lp.LeftMargin - lp.RightMargin;
					GravityFlags g = childGravity & GravityFlags.HorizontalGravityMask;
					int x = PaddingLeft + lp.LeftMargin + (g == GravityFlags.CenterHorizontal ? space / 2 : g == GravityFlags.Right ? space : 0);
					position += lp.TopMargin;
					child.Layout(x, position, x + w, position + h);
					position += h + lp.BottomMargin;
				}
				else
				{
					int space = b - t - PaddingTop - PaddingBottom - h - lp.TopMargin - lp.BottomMargin;
					GravityFlags g = childGravity & GravityFlags.VerticalGravityMask;
					int y = PaddingTop + lp.TopMargin + (g == GravityFlags.CenterVertical ? space / 2 : g == GravityFlags.Bottom ? space : 0);
					position += lp.LeftMargin;
					child.Layout(position, y, position + w, y + h);
					position += w + lp.RightMargin;
				}
			}
		}

		static LayoutParams Params(View child)
		{
			return (LayoutParams)child.LayoutParameters;
		}

		// The parameters of a child of a LinearLayout: size, margins, weight and gravity across the line.
		public new partial class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(int width, int height, float weight) : this(width, height)
			{
				Weight = weight;
			}

			public LayoutParams(ViewGroup.LayoutParams p) : base(p)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(MarginLayoutParams source) : base(source)
			{
				Gravity = (GravityFlags)(-1);
			}

			public LayoutParams(LayoutParams source) : base(source)
			{
				Weight = source.Weight;
				Gravity = source.Gravity;
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				Weight = attrs != null ? attrs.GetAttributeFloatValue(LayoutInflater.AndroidNamespace, "layout_weight", 0f) : 0f;
				Gravity = LayoutInflater.Gravity(attrs, "layout_gravity", (GravityFlags)(-1));
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public float Weight { get; set; }

			public GravityFlags Gravity { get; set; }
		}
	}
}
