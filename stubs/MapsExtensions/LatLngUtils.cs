// Stand-in for the Java class com.androidmapsextensions.utils.LatLngUtils of the android-maps-extensions library,
// run in-process by the JNI stand-in. Distances are great-circle distances in metres on a sphere of the earth's
// mean radius (haversine formula).
using System;
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/utils/LatLngUtils")]
	internal static class LatLngUtils
	{
		const double EarthRadius = 6371009.0;

		[Register("distanceBetween", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/google/android/gms/maps/model/LatLng;)F", "")]
		public static float DistanceBetween(LatLng from, LatLng to)
		{
			double lat1 = from.Latitude * Math.PI / 180, lat2 = to.Latitude * Math.PI / 180;
			double dLat = lat2 - lat1, dLng = (to.Longitude - from.Longitude) * Math.PI / 180;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
			return (float)(2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a))));
		}

		[Register("fromLocation", "(Landroid/location/Location;)Lcom/google/android/gms/maps/model/LatLng;", "")]
		public static LatLng FromLocation(global::Android.Locations.Location location)
		{
			return new LatLng(location.Latitude, location.Longitude);
		}
	}
}
