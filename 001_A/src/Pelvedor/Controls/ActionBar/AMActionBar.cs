using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Pelvedor.Controls.ActionBar
{
	internal class AMActionBar : global::Android.Widget.LinearLayout
	{
		public AMActionBar(Context context) : base(context) { }
		public AMActionBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public AMActionBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
