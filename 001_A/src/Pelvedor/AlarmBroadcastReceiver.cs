using Android.App;
using Android.Content;
using Android.Support.V4.App;

namespace Pelvedor
{
	/// <summary>
	/// Receives the alarms that the notification services schedule (NotificationServiceAndroid,
	/// AndroidPushNotificationHandler): shows the alarm's "title" and "message" as a notification whose tap opens
	/// the app (Main) with the alarm's extras, the payload that INotificationServiceAndroid.ProcessNotification reads.
	/// </summary>
	[BroadcastReceiver]
	internal class AlarmBroadcastReceiver : BroadcastReceiver
	{
		public AlarmBroadcastReceiver(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public AlarmBroadcastReceiver() : base()
		{
		}

		public override void OnReceive(Context context, Intent intent)
		{
			var extras = intent.Extras;
			var launchIntent = new Intent(context, typeof(Main));
			launchIntent.AddFlags(ActivityFlags.ClearTop);
			launchIntent.SetAction(Intent.ActionMain);
			launchIntent.AddCategory(Intent.CategoryLauncher);
			if (extras != null)
			{
				foreach (var key in extras.KeySet())
				{
					launchIntent.PutExtra(key, extras.GetString(key));
				}
			}

			// The id is the one the alarm was scheduled with, so a repeat replaces its own notification only.
			var id = (intent.GetStringExtra("__AMLocalNotificationId") ?? intent.GetStringExtra("guid") ?? string.Empty).GetHashCode();
			var pendingIntent = PendingIntent.GetActivity(context, id, launchIntent, PendingIntentFlags.OneShot);

			var title = intent.GetStringExtra("title");
			var notificationBuilder = new NotificationCompat.Builder(context, "my_notification_channel")
					.SetSmallIcon(Resource.Mipmap.ic_launcher)
					.SetContentTitle(string.IsNullOrEmpty(title) ? context.PackageManager.GetApplicationLabel(context.PackageManager.GetApplicationInfo(context.PackageName, 0)) : title)
					.SetContentText(intent.GetStringExtra("message"))
					.SetAutoCancel(true)
					.SetContentIntent(pendingIntent);

			NotificationManagerCompat.From(context).Notify(id, notificationBuilder.Build());
		}
	}
}
