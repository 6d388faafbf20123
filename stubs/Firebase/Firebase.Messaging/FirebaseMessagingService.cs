// Stand-in for Firebase's Firebase.Messaging.FirebaseMessagingService: a service that receives push messages. The
// stand-in push service delivers none, so its callbacks run only when the app's own code calls them.
namespace Firebase.Messaging
{
	public partial class FirebaseMessagingService : global::Android.App.Service
	{
		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}

		public virtual void OnMessageSent(string msgId)
		{
		}

		/// <summary>The push service is started, never bound, so it offers no binder.</summary>
		public override global::Android.OS.IBinder OnBind(global::Android.Content.Intent intent)
		{
			return null;
		}
	}
}
