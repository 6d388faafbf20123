// Stand-in for Firebase's Firebase.Iid.FirebaseInstanceIdService: a service told when the push token changes.
// The stand-in push service issues no token, so OnTokenRefresh is never called.
namespace Firebase.Iid
{
	public partial class FirebaseInstanceIdService : global::Android.App.Service
	{
		public virtual void OnTokenRefresh()
		{
		}

		/// <summary>The push service is started, never bound, so it offers no binder.</summary>
		public override global::Android.OS.IBinder OnBind(global::Android.Content.Intent intent)
		{
			return null;
		}
	}
}
