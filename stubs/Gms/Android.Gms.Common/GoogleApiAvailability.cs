// Stand-in for Google Play services' Android.Gms.Common.GoogleApiAvailability: whether Play services can be used.
// The stand-in services (maps, fused location, instance id) are always present, so the answer is Success.
using System;
using Android.Content;

namespace Android.Gms.Common
{
	public partial class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		public virtual int IsGooglePlayServicesAvailable(Context context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			return ConnectionResult.Success;
		}

		// Errors the user can mend by installing, updating or enabling Play services.
		public bool IsUserResolvableError(int errorCode)
		{
			return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
				|| errorCode == ConnectionResult.ServiceDisabled;
		}
	}
}
