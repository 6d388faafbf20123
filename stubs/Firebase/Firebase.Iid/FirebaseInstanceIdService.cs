// Stand-in for Firebase's Firebase.Iid.FirebaseInstanceIdService: a service told when the push token changes. The push
// service starts it with the token refresh action (FirebaseInstanceId), which it hands on to OnTokenRefresh.
namespace Firebase.Iid
{
	public partial class FirebaseInstanceIdService : global::Android.App.Service
	{
		public virtual void OnTokenRefresh()
		{
		}

		public override global::Android.App.StartCommandResult OnStartCommand(global::Android.Content.Intent intent, global::Android.App.StartCommandFlags flags, int startId)
		{
			if (intent?.Action == FirebaseInstanceId.TokenRefreshAction)
				OnTokenRefresh();
			return global::Android.App.StartCommandResult.NotSticky;
		}

		/// <summary>The push service is started, never bound, so it offers no binder.</summary>
		public override global::Android.OS.IBinder OnBind(global::Android.Content.Intent intent)
		{
			return null;
		}
	}
}
