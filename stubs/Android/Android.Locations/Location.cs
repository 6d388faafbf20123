// Stand-in for Mono.Android's Android.Locations.Location: a position on the earth.
using System;

namespace Android.Locations
{
	public partial class Location : Java.Lang.Object
	{
		float accuracy;

		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public long Time { get; set; }

		public bool HasAccuracy { get; private set; }

		public float Accuracy
		{
			get { return accuracy; }
			set
			{
				accuracy = value;
				HasAccuracy = true;
			}
		}

		/// <summary>The distance in meters on a sphere of the earth's mean radius.</summary>
		public float DistanceTo(Location dest)
		{
			const double earthRadius = 6371008.8;
			double lat1 = Latitude * Math.PI / 180, lat2 = dest.Latitude * Math.PI / 180;
			double dLat = lat2 - lat1, dLon = (dest.Longitude - Longitude) * Math.PI / 180;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return (float)(2 * earthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a))));
		}
	}
}
