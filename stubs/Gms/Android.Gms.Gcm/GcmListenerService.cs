// Stand-in for Google Play services' Android.Gms.Gcm.GcmListenerService (GCM push listener). Only here so that the namespace the app imports
// exists; the app calls none of its members.
namespace Android.Gms.Gcm
{
	public abstract partial class GcmListenerService : global::Android.App.Service
	{
	}
}
