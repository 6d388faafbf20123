// Stand-in for Mono.Android's Android.Widget.RelativeLayout: each child placed by rules against the parent or
// against sibling views (below, above, left of, right of, aligned with, centred). Children are placed in an order
// where each comes after the siblings it names.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class RelativeLayout : ViewGroup
	{
		public const int True = -1;

		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
				Gravity = LayoutInflater.Gravity(attrs, "gravity", Gravity);
		}

		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public GravityFlags Gravity { get; set; } = GravityFlags.Start | GravityFlags.Top;

		public void SetGravity(GravityFlags gravity)
		{
			Gravity = gravity;
			RequestLayout();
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
			return p is MarginLayoutParams ? new LayoutParams((MarginLayoutParams)p) : new LayoutParams(p);
		}

		protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		readonly Dictionary<View, Rect> frames = new Dictionary<View, Rect>();

		// Measures each child in the room its rules leave it and works out its frame; the layout's own size wraps
		// the frames unless the spec fixes it.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? int.MaxValue / 2 : MeasureSpec.GetSize(widthMeasureSpec);
			int height = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? int.MaxValue / 2 : MeasureSpec.GetSize(heightMeasureSpec);
			bool exactWidth = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly;
			bool exactHeight = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly;
			frames.Clear();
			int right = PaddingLeft, bottom = PaddingTop;
			foreach (View child in SortedChildren())
			{
				LayoutParams lp = (LayoutParams)child.LayoutParameters;
				int left = PaddingLeft + lp.LeftMargin, top = PaddingTop + lp.TopMargin;
				int limitRight = width - PaddingRight - lp.RightMargin, limitBottom = height - PaddingBottom - lp.BottomMargin;
				Rect anchor;
				if ((anchor = Anchor(lp, LayoutRules.RightOf)) != null) left = anchor.Right + lp.LeftMargin;
				if ((anchor = Anchor(lp, LayoutRules.LeftOf)) != null) limitRight = anchor.Left - lp.RightMargin;
				if ((anchor = Anchor(lp, LayoutRules.Below)) != null) top = anchor.Bottom + lp.TopMargin;
				if ((anchor = Anchor(lp, LayoutRules.Above)) != null) limitBottom = anchor.Top - lp.BottomMargin;
				if ((anchor = Anchor(lp, LayoutRules.AlignLeft)) != null) left = anchor.Left + lp.LeftMargin;
				if ((anchor = Anchor(lp, LayoutRules.AlignRight)) != null) limitRight = anchor.Right - lp.RightMargin;
				if ((anchor = Anchor(lp, LayoutRules.AlignTop)) != null) top = anchor.Top + lp.TopMargin;
				if ((anchor = Anchor(lp, LayoutRules.AlignBottom)) != null) limitBottom = anchor.Bottom - lp.BottomMargin;
				bool toRight = lp.Has(LayoutRules.AlignParentRight) || lp.Has(LayoutRules.AlignParentEnd) || Anchor(lp, LayoutRules.LeftOf) != null || Anchor(lp, LayoutRules.AlignRight) != null;
				bool toBottom = lp.Has(LayoutRules.AlignParentBottom) || Anchor(lp, LayoutRules.Above) != null || Anchor(lp, LayoutRules.AlignBottom) != null;
				bool stretchX = toRight && (lp.Has(LayoutRules.AlignParentLeft) || Anchor(lp, LayoutRules.RightOf) != null || Anchor(lp, LayoutRules.AlignLeft) != null);
				bool stretchY = toBottom && (lp.Has(LayoutRules.AlignParentTop) || Anchor(lp, LayoutRules.Below) != null || Anchor(lp, LayoutRules.AlignTop) != null);
				int roomX = Math.Max(0, limitRight - left), roomY = Math.Max(0, limitBottom - top);
				child.Measure(ChildSpec(lp.Width, roomX, stretchX), ChildSpec(lp.Height, roomY, stretchY));
				int w = child.MeasuredWidth, h = child.MeasuredHeight;
				if (toRight && !stretchX)
					left = limitRight - w;
				if (toBottom && !stretchY)
					top = limitBottom - h;
				if (lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterHorizontal))
					left = exactWidth ? PaddingLeft + (width - PaddingLeft - PaddingRight - w) / 2 : left;
				if (lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterVertical))
					top = exactHeight ? PaddingTop + (height - PaddingTop - PaddingBottom - h) / 2 : top;
				frames[child] = new Rect(left, top, left + w, top + h);
				right = Math.Max(right, left + w + lp.RightMargin);
				bottom = Math.Max(bottom, top + h + lp.BottomMargin);
			}
			SetMeasuredDimension(ResolveSize(Math.Max(right + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
				ResolveSize(Math.Max(bottom + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
		}

		static int ChildSpec(int size, int room, bool stretch)
		{
			if (stretch || size == ViewGroup.LayoutParams.MatchParent)
				return MeasureSpec.MakeMeasureSpec(room, MeasureSpecMode.Exactly);
			if (size >= 0)
				return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
			return MeasureSpec.MakeMeasureSpec(room, MeasureSpecMode.AtMost);
		}

		// The frame of the visible sibling that a rule names, when it has one.
		Rect Anchor(LayoutParams lp, LayoutRules verb)
		{
			int id = lp.GetRule(verb);
			if (id == 0 || id == True)
				return null;
			foreach (KeyValuePair<View, Rect> frame in frames)
				if (frame.Key.Id == id)
					return frame.Key.Visibility == ViewStates.Gone ? null : frame.Value;
			return null;
		}

		// The children in an order where each follows the siblings its rules name.
		List<View> SortedChildren()
		{
			List<View> pending = new List<View>(), sorted = new List<View>();
			for (int i = 0; i < ChildCount; i++)
				if (GetChildAt(i).Visibility != ViewStates.Gone)
					pending.Add(GetChildAt(i));
			while (pending.Count > 0)
			{
				int before = pending.Count;
				for (int i = 0; i < pending.Count; i++)
				{
					if (pending.Exists(other => other != pending[i] && ((LayoutParams)pending[i].LayoutParameters).Names(other.Id)))
						continue;
					sorted.Add(pending[i]);
					pending.RemoveAt(i--);
				}
				if (pending.Count == before)
					throw new Java.Lang.IllegalStateException("Circular dependencies cannot exist in RelativeLayout");
			}
			return sorted;
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				View child = GetChildAt(i);
				Rect frame;
				if (child.Visibility != ViewStates.Gone && frames.TryGetValue(child, out frame))
					child.Layout(frame.Left, frame.Top, frame.Right, frame.Bottom);
			}
		}

		// The parameters of a child of a RelativeLayout: size, margins and rules.
		public new partial class LayoutParams : MarginLayoutParams
		{
			readonly int[] rules = new int[22];

			public LayoutParams(int w, int h) : base(w, h)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
			}

			public LayoutParams(MarginLayoutParams source) : base(source)
			{
			}

			public LayoutParams(LayoutParams source) : base(source)
			{
				Array.Copy(source.rules, rules, rules.Length);
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				if (attrs == null)
					return;
				string[] names = { "layout_toLeftOf", "layout_toRightOf", "layout_above", "layout_below", "layout_alignBaseline", "layout_alignLeft",
					"layout_alignTop", "layout_alignRight", "layout_alignBottom", "layout_alignParentLeft", "layout_alignParentTop", "layout_alignParentRight",
					"layout_alignParentBottom", "layout_centerInParent", "layout_centerHorizontal", "layout_centerVertical", "layout_toStartOf",
					"layout_toEndOf", "layout_alignStart", "layout_alignEnd", "layout_alignParentStart", "layout_alignParentEnd" };
				for (int verb = 0; verb < names.Length; verb++)
				{
					string value = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, names[verb]);
					if (value == "true")
						rules[verb] = True;
					else if (value != null && value != "false")
						rules[verb] = attrs.GetAttributeResourceValue(LayoutInflater.AndroidNamespace, names[verb], 0);
				}
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public void AddRule(LayoutRules verb)
			{
				AddRule(verb, True);
			}

			public void AddRule(LayoutRules verb, int subject)
			{
				rules[(int)verb] = subject;
				// The start and end rules stand for left and right in a left-to-right layout.
				if (verb == LayoutRules.StartOf) rules[(int)LayoutRules.LeftOf] = subject;
				if (verb == LayoutRules.EndOf) rules[(int)LayoutRules.RightOf] = subject;
				if (verb == LayoutRules.AlignStart) rules[(int)LayoutRules.AlignLeft] = subject;
				if (verb == LayoutRules.AlignEnd) rules[(int)LayoutRules.AlignRight] = subject;
				if (verb == LayoutRules.AlignParentStart) rules[(int)LayoutRules.AlignParentLeft] = subject;
				if (verb == LayoutRules.AlignParentEnd) rules[(int)LayoutRules.AlignParentRight] = subject;
			}

			public int GetRule(LayoutRules verb)
			{
				return rules[(int)verb];
			}

			internal bool Has(LayoutRules verb)
			{
				return rules[(int)verb] != 0;
			}

			// Whether a rule names the sibling with this id.
			internal bool Names(int id)
			{
				if (id == View.NoId)
					return false;
				foreach (int subject in rules)
					if (subject == id && subject != True)
						return true;
				return false;
			}
		}
	}
}
