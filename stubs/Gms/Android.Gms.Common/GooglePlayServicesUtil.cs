// Stand-in for Google Play services' Android.Gms.Common.GooglePlayServicesUtil (the older form of
// GoogleApiAvailability).
using Android.Content;

namespace Android.Gms.Common
{
	public sealed partial class GooglePlayServicesUtil : Java.Lang.Object
	{
		public static int IsGooglePlayServicesAvailable(Context context)
		{
			return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
		}
	}
}
