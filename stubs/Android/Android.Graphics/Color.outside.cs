// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Android.Graphics
{
	public partial struct Color
	{
		readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }

		public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }

		public int ToArgb()
		{
			return argb;
		}
	}
}
