// Stand-in for Google Play services' Android.Gms.Iid.InstanceID (instance-id). Only here so that the namespace the app imports
// exists; the app calls none of its members.
namespace Android.Gms.Iid
{
	public abstract partial class InstanceID : Java.Lang.Object
	{
	}
}
