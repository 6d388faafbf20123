// Stand-in for Mono.Android's Android.Widget.TableRow: a row of a TableLayout; each child is a cell in a column,
// possibly spanning several.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class TableRow : LinearLayout
	{
		public TableRow(Context context) : base(context)
		{
			Orientation = Orientation.Horizontal;
		}

		public TableRow(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Horizontal;
		}

		protected TableRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams();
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

		// The parameters of a cell: its column (-1 for the next one) and how many columns it spans.
		public new partial class LayoutParams : LinearLayout.LayoutParams
		{
			public LayoutParams() : base(MatchParent, WrapContent)
			{
				Column = -1;
				Span = 1;
			}

			public LayoutParams(int column) : this()
			{
				Column = column;
			}

			public LayoutParams(int w, int h) : base(w, h)
			{
				Column = -1;
				Span = 1;
			}

			public LayoutParams(int w, int h, float initWeight) : base(w, h, initWeight)
			{
				Column = -1;
				Span = 1;
			}

			public LayoutParams(ViewGroup.LayoutParams p) : base(p)
			{
				Column = -1;
				Span = 1;
			}

			public LayoutParams(MarginLayoutParams source) : base(source)
			{
				Column = -1;
				Span = 1;
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				Column = attrs != null ? attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "layout_column", -1) : -1;
				Span = attrs != null ? Math.Max(1, attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "layout_span", 1)) : 1;
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public int Column { get; set; }

			public int Span { get; set; }
		}
	}
}
