// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
	public partial class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context)
		{
		}

		protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}
}
