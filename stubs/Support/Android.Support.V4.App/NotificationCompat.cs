// Stand-in for the support library's Android.Support.V4.App.NotificationCompat: its Builder makes an
// Android.App.Notification from the icon, texts, tap intent and auto-cancel flag. Lights, large icon and badge only
// dress the notification on a device's status bar and are not kept.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Support.V4.App
{
	public partial class NotificationCompat : Java.Lang.Object
	{
		public const int BadgeIconNone = 0;
		public const int BadgeIconSmall = 1;
		public const int BadgeIconLarge = 2;

		public class Builder : Java.Lang.Object
		{
			readonly string channelId;
			int smallIcon;
			string contentTitle;
			string contentText;
			PendingIntent contentIntent;
			bool autoCancel;

			public Builder(Context context, string channelId)
			{
				this.channelId = channelId;
			}

			public Builder SetSmallIcon(int icon)
			{
				smallIcon = icon;
				return this;
			}

			public Builder SetLargeIcon(Bitmap icon)
			{
				return this;
			}

			public Builder SetContentTitle(string title)
			{
				contentTitle = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				contentText = text;
				return this;
			}

			public Builder SetLights(int argb, int onMs, int offMs)
			{
				return this;
			}

			public Builder SetAutoCancel(bool autoCancel)
			{
				this.autoCancel = autoCancel;
				return this;
			}

			public Builder SetContentIntent(PendingIntent intent)
			{
				contentIntent = intent;
				return this;
			}

			public Builder SetBadgeIconType(int icon)
			{
				return this;
			}

			public Notification Build()
			{
				Notification notification = new Notification();
				notification.Icon = smallIcon;
				notification.ContentIntent = contentIntent;
				notification.ChannelId = channelId;
				if (autoCancel)
					notification.Flags |= NotificationFlags.AutoCancel;
				notification.Extras = new Bundle();
				notification.Extras.PutString(Notification.ExtraTitle, contentTitle);
				notification.Extras.PutString(Notification.ExtraText, contentText);
				return notification;
			}
		}
	}
}
