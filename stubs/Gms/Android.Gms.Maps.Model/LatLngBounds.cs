// Stand-in for Google Play services' Android.Gms.Maps.Model.LatLngBounds: a latitude/longitude rectangle,
// built from points with LatLngBounds.Builder. Bounds that cross the antimeridian are not formed: the
// builder takes the smallest and largest longitude.
using System;

namespace Android.Gms.Maps.Model
{
	public sealed partial class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds(LatLng southwest, LatLng northeast)
		{
			if (southwest.Latitude > northeast.Latitude)
				throw new ArgumentException("southern latitude exceeds northern latitude (" + southwest.Latitude + " > " + northeast.Latitude + ")");
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; private set; }

		public LatLng Northeast { get; private set; }

		public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);




		public sealed partial class Builder : Java.Lang.Object
		{
			double south = double.PositiveInfinity, north = double.NegativeInfinity, west = double.PositiveInfinity, east = double.NegativeInfinity;

			public Builder Include(LatLng point)
			{
				south = Math.Min(south, point.Latitude);
				north = Math.Max(north, point.Latitude);
				west = Math.Min(west, point.Longitude);
				east = Math.Max(east, point.Longitude);
				return this;
			}

			public LatLngBounds Build()
			{
				if (double.IsInfinity(south))
					throw new InvalidOperationException("no included points");
				return new LatLngBounds(new LatLng(south, west), new LatLng(north, east));
			}
		}
	}
}
