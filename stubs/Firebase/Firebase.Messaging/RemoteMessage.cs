// Stand-in for Firebase's Firebase.Messaging.RemoteMessage: a received push message, its data and its optional
// notification part.
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public sealed partial class RemoteMessage : Java.Lang.Object
	{
		readonly Notification notification;

		internal RemoteMessage(IDictionary<string, string> data, Notification notification)
		{
			Data = data ?? new Dictionary<string, string>();
			this.notification = notification;
		}

		public IDictionary<string, string> Data { get; private set; }

		public Notification GetNotification()
		{
			return notification;
		}

		public sealed partial class Notification : Java.Lang.Object
		{
			internal Notification(string title, string body)
			{
				Title = title;
				Body = body;
			}

			public string Title { get; private set; }

			public string Body { get; private set; }
		}
	}
}
