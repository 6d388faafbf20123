// Stand-in for Google Play services' Android.Gms.Gcm.Iid.InstanceIDListenerService (GCM instance-id listener). Only here so that the namespace the app imports
// exists; the app calls none of its members.
namespace Android.Gms.Gcm.Iid
{
	public abstract partial class InstanceIDListenerService : global::Android.App.Service
	{
	}
}
