// Stand-in for Mono.Android's Android.Widget.GridView: item views in rows of NumColumns, spaced as set.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class GridView : AbsListView
	{
		public const int AutoFit = -1;

		int numColumns = 1;

		public GridView(Context context) : base(context)
		{
		}

		public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs == null)
				return;
			string columns = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "numColumns");
			numColumns = columns == "auto_fit" ? AutoFit : attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "numColumns", 1);
			HorizontalSpacing = LayoutInflater.Dimension(attrs, "horizontalSpacing", 0);
			VerticalSpacing = LayoutInflater.Dimension(attrs, "verticalSpacing", 0);
			ColumnWidth = LayoutInflater.Dimension(attrs, "columnWidth", 0);
		}

		public GridView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int NumColumns
		{
			get { return numColumns; }
		}

		public void SetNumColumns(int numColumns)
		{
			this.numColumns = numColumns;
			RequestLayout();
		}

		public int ColumnWidth { get; set; }

		public int HorizontalSpacing { get; private set; }

		public int VerticalSpacing { get; private set; }

		public void SetHorizontalSpacing(int horizontalSpacing)
		{
			HorizontalSpacing = horizontalSpacing;
			RequestLayout();
		}

		public void SetVerticalSpacing(int verticalSpacing)
		{
			VerticalSpacing = verticalSpacing;
			RequestLayout();
		}

		public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;

		// With AutoFit, as many columns of ColumnWidth as the width holds.
		internal override int Columns
		{
			get
			{
				if (numColumns > 0)
					return numColumns;
				int width = Width - PaddingLeft - PaddingRight;
				return ColumnWidth > 0 && width > 0 ? Math.Max(1, (width + HorizontalSpacing) / (ColumnWidth + HorizontalSpacing)) : 1;
			}
		}

		internal override int RowSpacing
		{
			get { return VerticalSpacing; }
		}

		internal override int ColumnSpacing
		{
			get { return HorizontalSpacing; }
		}
	}
}
