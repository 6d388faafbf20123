// Stand-in for Mono.Android's Android.Widget.TableLayout: a column of rows (TableRow), each as wide as the table.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class TableLayout : LinearLayout
	{
		public TableLayout(Context context) : base(context)
		{
			Orientation = Orientation.Vertical;
		}

		public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Vertical;
			if (attrs != null)
				StretchAllColumns = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "stretchColumns") == "*";
		}

		protected TableLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public bool StretchAllColumns { get; set; }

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

		// The parameters of a row: always as wide as the table.
		public new partial class LayoutParams : LinearLayout.LayoutParams
		{
			public LayoutParams() : base(MatchParent, WrapContent)
			{
			}

			public LayoutParams(int w, int h) : base(MatchParent, h)
			{
			}

			public LayoutParams(int w, int h, float initWeight) : base(MatchParent, h, initWeight)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams p) : base(p)
			{
				Width = MatchParent;
			}

			public LayoutParams(MarginLayoutParams source) : base(source)
			{
				Width = MatchParent;
			}

			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				Width = MatchParent;
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}
		}
	}
}
