/*
 * Recenters a map view from bound expressions: in geo-point mode one expression gives a location
 * string, and otherwise one expression gives the latitude and another the longitude. Only A acts;
 * B does nothing.
 */
using Pelvedor.Scripting;
using Pelvedor.UI;
using Android.Gms.Maps.Model;
using Android.Views;

namespace Pelvedor
{
	sealed class KAC: IAC
	{
		#region Constructors
		public KAC (ControlProxy controlProxy, LDC expression)
			: base (controlProxy, expression)
		{
		}

		public KAC (ControlProxy controlProxy, LDC expression, LDC longitudeExpression)
			: base (controlProxy, expression)
		{
			this.longitudeExpression = longitudeExpression;
		}
		#endregion

		#region Public methods
		public override void B (object source)
		{
		}

		public override void A (object source)
		{
			var mapView = C.View as MapView;
			if (mapView == null)
				return;
			// Geo-point mode returns here either way, so a null or empty string leaves the map
			// unmoved.
			if (mapView.mapType == MapView.MapTypeD.GeoPoint) {
				var geoPoint = VZB.jqp (expression.A (source));
				if (!string.IsNullOrEmpty (geoPoint)) {
					mapView.locate (geoPoint);
					return;
				}
				return;
			}

			double? latitude = VZB.jqv (expression.A (source));
			var longitude = VZB.jqv (longitudeExpression.A (source));
			// Both coordinates must convert to numbers, and if either fails the map stays where it
			// was.
			if (!latitude.HasValue)
				return;
			if (!longitude.HasValue)
				return;

			mapView.locate (latitude.Value, longitude.Value);
		}
		#endregion

	}
}
