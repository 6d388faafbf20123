// Stand-in for Google Play services' Android.Gms.Maps.MapsInitializer: readies the maps library. The stand-in
// maps need nothing from the device, so this always succeeds.
using System;
using Android.Content;
using Android.Gms.Common;

namespace Android.Gms.Maps
{
	public sealed partial class MapsInitializer : Java.Lang.Object
	{
		public static int Initialize(Context context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			return ConnectionResult.Success;
		}
	}
}
