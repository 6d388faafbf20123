// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Android.App
{
	public partial class Notification : Java.Lang.Object
	{
		public const string ExtraTitle = "android.title";
		public const string ExtraText = "android.text";

		public int Icon;
		public PendingIntent ContentIntent;
		public NotificationFlags Flags;
		public Android.OS.Bundle Extras;

		public string ChannelId { get; set; }
	}
}
