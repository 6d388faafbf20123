// Stand-in for the PhotoView library's UK.CO.Senab.Photoview.PhotoView: an ImageView that the user can zoom and pan
// with fingers. There are no fingers here, so it shows its image as an ImageView does.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace UK.CO.Senab.Photoview
{
	public partial class PhotoView : ImageView
	{
		public PhotoView(Context context) : base(context)
		{
		}

		public PhotoView(Context context, IAttributeSet attr) : base(context, attr)
		{
		}

		public PhotoView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
		{
		}

		protected PhotoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
