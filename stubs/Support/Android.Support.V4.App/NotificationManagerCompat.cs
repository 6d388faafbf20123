// Stand-in for the support library's Android.Support.V4.App.NotificationManagerCompat: posts notifications to the
// device. There is no status bar here; the posted notifications are kept by id, as the device's list of them, and a
// host taps the one posted last (TapLatest): its content intent is sent and, when it cancels itself, it goes.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
	public sealed partial class NotificationManagerCompat : Java.Lang.Object
	{
		static readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();
		static int latest;

		NotificationManagerCompat()
		{
		}

		public static NotificationManagerCompat From(Context context)
		{
			return new NotificationManagerCompat();
		}

		// A notification posted with the id of one already shown replaces it.
		public void Notify(int id, Notification notification)
		{
			lock (posted)
			{
				posted[id] = notification;
				latest = id;
			}
		}

		public void Cancel(int id)
		{
			lock (posted)
				posted.Remove(id);
		}

		/// <summary>Taps the notification posted last and returns it; null when none is shown.</summary>
		public static Notification TapLatest()
		{
			Notification notification;
			lock (posted)
			{
				if (!posted.TryGetValue(latest, out notification))
					return null;
				if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
					posted.Remove(latest);
			}
			notification.ContentIntent?.Send();
			return notification;
		}
	}
}
