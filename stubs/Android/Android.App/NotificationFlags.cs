// Stand-in for Mono.Android's Android.App.NotificationFlags.
namespace Android.App
{
	[System.Flags]
	public enum NotificationFlags
	{
		AutoCancel = 16,
	}
}
