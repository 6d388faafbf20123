using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Pelvedor.Components.Views
{
	/// <summary>
	/// A grid view whose rows are parted like a list's: a divider drawable, optionally tinted in
	/// DividerColor, with DividerHeight of room between the rows.
	/// </summary>
	internal class AdvancedGridView : GridView
	{
		Drawable divider;
		int dividerHeight;
		Color dividerColor;

		public AdvancedGridView(Context context) : base(context)
		{
		}

		public AdvancedGridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public AdvancedGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected AdvancedGridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>The drawable between rows; setting it takes its own height as the divider height, as a list does.</summary>
		public Drawable Divider
		{
			get { return divider; }
			set
			{
				divider = value;
				if (divider != null && dividerColor.A > 0)
					divider.SetColorFilter(dividerColor, PorterDuff.Mode.SrcIn);
				DividerHeight = divider == null ? 0 : Math.Max(divider.IntrinsicHeight, 1);
			}
		}

		/// <summary>The colour the divider is drawn in.</summary>
		public Color DividerColor
		{
			get { return dividerColor; }
			set
			{
				dividerColor = value;
				if (divider != null)
					divider.SetColorFilter(value, PorterDuff.Mode.SrcIn);
				Invalidate();
			}
		}

		/// <summary>The room between rows, in pixels; 0 hides the divider.</summary>
		public int DividerHeight
		{
			get { return dividerHeight; }
			set
			{
				dividerHeight = Math.Max(0, value);
				SetVerticalSpacing(dividerHeight);
			}
		}
	}
}
