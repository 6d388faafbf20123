// Stand-in for the support library's Android.Support.V4.Widget.SlidingPaneLayout: a view group with a sliding side
// pane. The app only names the type; a plain view group holds its children.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
	public partial class SlidingPaneLayout : ViewGroup
	{
		public SlidingPaneLayout(Context context) : base(context)
		{
		}

		public SlidingPaneLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected SlidingPaneLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
