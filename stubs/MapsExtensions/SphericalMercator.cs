// Stand-in for the Java class com.androidmapsextensions.utils.SphericalMercator of the android-maps-extensions
// library, run in-process by the JNI stand-in: the spherical Mercator projection. fromLatitude gives the
// projected y of a latitude in degrees (the same units as longitude), toLatitude undoes it, and the scale
// functions put a longitude or latitude on [0, 1] across the square world map (west to east, south to north).
using System;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/utils/SphericalMercator")]
	internal static class SphericalMercator
	{
		// Where the square world map ends: the latitude whose projected y is 180 degrees.
		internal const double MaxLatitude = 85.0511287798066;

		[Register("fromLatitude", "(D)D", "")]
		public static double FromLatitude(double latitude)
		{
			double radians = latitude * Math.PI / 180;
			return Math.Log(Math.Tan(Math.PI / 4 + radians / 2)) * 180 / Math.PI;
		}

		[Register("toLatitude", "(D)D", "")]
		public static double ToLatitude(double mercator)
		{
			return (2 * Math.Atan(Math.Exp(mercator * Math.PI / 180)) - Math.PI / 2) * 180 / Math.PI;
		}

		[Register("scaleLatitude", "(D)D", "")]
		public static double ScaleLatitude(double latitude)
		{
			latitude = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, latitude));
			return (FromLatitude(latitude) + 180) / 360;
		}

		[Register("scaleLongitude", "(D)D", "")]
		public static double ScaleLongitude(double longitude)
		{
			return (longitude + 180) / 360;
		}
	}
}
