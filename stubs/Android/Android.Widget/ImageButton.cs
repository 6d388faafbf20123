// Stand-in for Mono.Android's Android.Widget.ImageButton: an image that can be clicked and focused.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class ImageButton : ImageView
	{
		public ImageButton(Context context) : this(context, null)
		{
		}

		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Focusable = true;
			Clickable = true;
		}

		public ImageButton(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
