// Stand-in for Google Play services' Android.Gms.Maps.CameraUpdateFactory. A bounds update finds, in the Web
// Mercator projection (256 px world at zoom 0), the largest zoom at which the bounds plus padding fit the map's
// viewport, centred on the middle of the bounds.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public sealed partial class CameraUpdateFactory : Java.Lang.Object
	{
		public static CameraUpdate NewLatLng(LatLng latLng)
		{
			return new CameraUpdate(map => new CameraPosition(latLng, map.CameraPosition.Zoom, map.CameraPosition.Tilt, map.CameraPosition.Bearing));
		}

		public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
		{
			return new CameraUpdate(map => new CameraPosition(latLng, map.ClampZoom(zoom), map.CameraPosition.Tilt, map.CameraPosition.Bearing));
		}

		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
		{
			return new CameraUpdate(map => {
				double west = bounds.Southwest.Longitude, east = bounds.Northeast.Longitude;
				double spanX = (east - west) / 360.0;
				double top = MercatorY(bounds.Northeast.Latitude), bottom = MercatorY(bounds.Southwest.Latitude);
				double spanY = bottom - top;
				double width = GoogleMap.ViewportWidth - 2 * padding, height = GoogleMap.ViewportHeight - 2 * padding;
				if (width <= 0 || height <= 0)
					throw new ArgumentException("padding leaves no room in the map view", nameof(padding));
				double scale = Math.Min(spanX > 0 ? width / (256 * spanX) : double.PositiveInfinity, spanY > 0 ? height / (256 * spanY) : double.PositiveInfinity);
				float zoom = map.ClampZoom(double.IsInfinity(scale) ? map.MaxZoomLevel : (float)Math.Log(scale, 2));
				var center = new LatLng(Latitude((top + bottom) / 2), (west + east) / 2);
				return new CameraPosition(center, zoom, 0, 0);
			});
		}

		// y in [0, 1] from the north edge of the Web Mercator square.
		static double MercatorY(double latitude)
		{
			double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, latitude)) * Math.PI / 180);
			return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
		}

		static double Latitude(double mercatorY)
		{
			return 90 - 360 * Math.Atan(Math.Exp((mercatorY - 0.5) * 2 * Math.PI)) / Math.PI;
		}
	}
}
