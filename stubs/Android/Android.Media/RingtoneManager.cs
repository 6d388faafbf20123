// Stand-in for Mono.Android's Android.Media.RingtoneManager: the device's default sounds, by the settings URIs a
// device uses for them.
using Android.Content;

namespace Android.Media
{
	public partial class RingtoneManager : Java.Lang.Object
	{
		RingtoneManager()
		{
		}

		public static Android.Net.Uri GetDefaultUri(RingtoneType type)
		{
			switch (type)
			{
				case RingtoneType.Notification: return Android.Net.Uri.Parse("content://settings/system/notification_sound");
				case RingtoneType.Alarm: return Android.Net.Uri.Parse("content://settings/system/alarm_alert");
				default: return Android.Net.Uri.Parse("content://settings/system/ringtone");
			}
		}

		public static Ringtone GetRingtone(Context context, Android.Net.Uri ringtoneUri)
		{
			return ringtoneUri == null ? null : new Ringtone(ringtoneUri);
		}
	}
}
