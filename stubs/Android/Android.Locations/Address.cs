// Stand-in for Mono.Android's Android.Locations.Address: a place a geocoder found (none does here).
using System.Collections.Generic;

namespace Android.Locations
{
	public partial class Address : Java.Lang.Object
	{
		readonly IList<string> lines;

		internal Address(double latitude, double longitude, IList<string> lines)
		{
			Latitude = latitude;
			Longitude = longitude;
			this.lines = lines;
		}

		public double Latitude { get; }

		public double Longitude { get; }

		public string GetAddressLine(int index)
		{
			return index >= 0 && index < lines.Count ? lines[index] : null;
		}
	}
}
