using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor
{
	internal class TabPageIndicator : global::Android.Widget.HorizontalScrollView
	{
		public TabPageIndicator(Context context) : base(context) { }
		public TabPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TabPageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
