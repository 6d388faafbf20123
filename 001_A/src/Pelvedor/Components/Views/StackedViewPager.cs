using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor.Components.Views
{
	internal class StackedViewPager : global::Android.Support.V4.View.ViewPager
	{
		public StackedViewPager(Context context) : base(context) { }
		public StackedViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public StackedViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
