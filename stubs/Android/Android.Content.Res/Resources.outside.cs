// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		public virtual string GetString(int id)
		{
			throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
		}
	}
}
