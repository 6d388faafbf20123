// Stand-in for Mono.Android's Android.Widget.Button: a text that can be clicked and focused.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class Button : TextView
	{
		public Button(Context context) : this(context, null)
		{
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Focusable = true;
			Clickable = true;
			Gravity = Android.Views.GravityFlags.Center;
		}

		public Button(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
