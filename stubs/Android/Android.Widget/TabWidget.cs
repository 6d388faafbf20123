// Stand-in for Mono.Android's Android.Widget.TabWidget: the row of tab indicators of a TabHost; a click on one makes
// its tab current.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class TabWidget : LinearLayout
	{
		public TabWidget(Context context) : this(context, null)
		{
		}

		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Horizontal;
		}

		protected TabWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public View GetChildTabViewAt(int index)
		{
			return GetChildAt(index);
		}

		// Set by the TabHost: what a click on the indicator at an index does.
		internal Action<int> TabSelected { get; set; }

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, new LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1f));
			child.Focusable = true;
			child.Click += (sender, e) =>
			{
				if (TabSelected != null)
					TabSelected(IndexOfChild((View)sender));
			};
		}
	}
}
