// Stand-in for the support library's Android.Support.V4.App.NotificationManagerCompat: posts notifications to the
// device. There is no status bar here; the posted notifications are kept by id, as the device's list of them.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
	public sealed partial class NotificationManagerCompat : Java.Lang.Object
	{
		static readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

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
				posted[id] = notification;
		}

		public void Cancel(int id)
		{
			lock (posted)
				posted.Remove(id);
		}
	}
}
