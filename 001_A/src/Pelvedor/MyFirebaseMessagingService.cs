/*
 * Turns incoming Firebase messages that carry a notification payload into a local notification
 * that opens Main. Every data entry, plus a "push_notification" flag, is passed to Main as intent
 * extras, and data-only messages show nothing.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Firebase.Messaging;
using Android.Support.V4.App;

namespace Pelvedor
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class MyFirebaseMessagingService : FirebaseMessagingService
	{
		void SendNotification(string messageBody, string title, IDictionary<string, string> data)
		{
			var intent = new Intent(this, typeof(Main));
			intent.AddFlags(ActivityFlags.ClearTop);
			intent.SetAction(Intent.ActionMain);
			intent.AddCategory(Intent.CategoryLauncher);
			intent.PutExtra("push_notification", true);
			foreach (var key in data.Keys)
			{
				intent.PutExtra(key, data[key]);
			}

			// The fixed request code 1000 with UpdateCurrent means a newer notification overwrites
			// the extras of the earlier pending intent, and OneShot lets it fire only once.
			var pendingIntent = PendingIntent.GetActivity(this, 1000, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.OneShot);

			// A null or empty title falls back to the application's label.
			var notificationBuilder = new NotificationCompat.Builder(this, "my_notification_channel")
					.SetSmallIcon(Resource.Mipmap.ic_launcher)
					.SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Mipmap.ic_launcher))
					.SetContentTitle(string.IsNullOrEmpty(title) ? PackageManager.GetApplicationLabel(PackageManager.GetApplicationInfo(PackageName, 0)) : title)
					.SetContentText(messageBody)
					.SetLights((int)Color.White, 1500, 1500)     
					.SetAutoCancel(true)
					.SetContentIntent(pendingIntent);

			if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
			{
				notificationBuilder.SetBadgeIconType(NotificationCompat.BadgeIconSmall);
			}

			var notificationManager = NotificationManagerCompat.From(this);
			// The fixed id 1000 makes each new notification replace the previous one instead of
			// stacking.
			notificationManager.Notify(1000, notificationBuilder.Build());
		}

		public override void OnMessageReceived(RemoteMessage message)
		{
			// Only messages with a notification payload are shown: the body and title come from
			// that payload, and the extras come from message.Data.
			if (message.GetNotification() != null)
			{
				var msg = message.GetNotification().Body;
				var title = message.GetNotification().Title;
                                SendNotification(msg, title, message.Data);
			}
			base.OnMessageReceived(message);
		}

		public override void OnMessageSent(string msgId)
		{
			base.OnMessageSent(msgId);
		}
	}
}
