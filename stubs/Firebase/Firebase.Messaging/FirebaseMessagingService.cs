// Stand-in for Firebase's Firebase.Messaging.FirebaseMessagingService: a service that receives push messages. The
// push service (Deliver, which a host calls for a message sent to the device) starts the app's declared messaging
// service with the message in the intent, as FCM does (its data, and the notification's title and body under the
// gcm.notification keys); the service hands it to OnMessageReceived.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
	public partial class FirebaseMessagingService : global::Android.App.Service
	{
		const string MessagingAction = "com.google.firebase.MESSAGING_EVENT";
		const string TitleKey = "gcm.notification.title";
		const string BodyKey = "gcm.notification.body";

		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}

		public virtual void OnMessageSent(string msgId)
		{
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent?.Action == MessagingAction)
			{
				var extras = intent.Extras;
				var data = extras == null ? new Dictionary<string, string>() : extras.KeySet().Where(k => k != TitleKey && k != BodyKey).ToDictionary(k => k, k => extras.GetString(k));
				string title = extras?.GetString(TitleKey), body = extras?.GetString(BodyKey);
				OnMessageReceived(new RemoteMessage(data, title == null && body == null ? null : new RemoteMessage.Notification(title, body)));
			}
			return StartCommandResult.NotSticky;
		}

		/// <summary>A push message reaches the device: a notification with a title and a body (null for a data message) and its data.</summary>
		public static void Deliver(string title, string body, IDictionary<string, string> data)
		{
			var intent = new Intent(MessagingAction);
			if (title != null || body != null)
				intent.PutExtra(TitleKey, title ?? string.Empty).PutExtra(BodyKey, body ?? string.Empty);
			foreach (var pair in data)
				intent.PutExtra(pair.Key, pair.Value);
			foreach (var service in DeclaredComponents.For<FirebaseMessagingService>(MessagingAction))
				Application.Context.StartService(new Intent(intent).SetComponent(new ComponentName(Application.Context, service)));
		}

		/// <summary>The push service is started, never bound, so it offers no binder.</summary>
		public override global::Android.OS.IBinder OnBind(Intent intent)
		{
			return null;
		}
	}
}
