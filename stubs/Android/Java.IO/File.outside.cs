// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		public File(string pathname)
		{
			Path = pathname;
		}

		public string Path { get; }

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}
	}
}
