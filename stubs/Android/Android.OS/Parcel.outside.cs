// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using System.Collections.Generic;

namespace Android.OS
{
	public sealed partial class Parcel : Java.Lang.Object
	{
		readonly List<Java.Lang.Object> values = new List<Java.Lang.Object>();

		public void WriteValue(Java.Lang.Object v)
		{
			values.Add(v);
		}
	}
}
