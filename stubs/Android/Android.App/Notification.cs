// Stand-in for Mono.Android's Android.App.Notification: what a notification shows and does, as its builder set it.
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
