using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor.Controls
{
	internal class CirclePageIndicator : global::Android.Views.View
	{
		public CirclePageIndicator(Context context) : base(context) { }
		public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public CirclePageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
