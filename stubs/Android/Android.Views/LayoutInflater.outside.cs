// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using Android.Content;

namespace Android.Views
{
	public partial class LayoutInflater : Java.Lang.Object
	{
		protected LayoutInflater(Context context)
		{
			Context = context;
		}

		public virtual Context Context { get; private set; }

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}
	}
}
