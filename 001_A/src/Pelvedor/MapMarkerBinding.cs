/*
 * Binding that adds a titled marker to a map view from bound latitude, longitude and title values.
 */
using Pelvedor.Scripting;

namespace Pelvedor
{
	sealed class MapMarkerBinding : ControlBinding
	{
		/// <summary>
		/// Empty body, so portrait invocations add no marker.
		/// </summary>
		public override void InvokePortrait (object currentValue)
		{
		}

		/// <summary>
		/// Latitude goes to the base class and is read back through _boundControlBindable.
		/// </summary>
		public MapMarkerBinding (ControlProxy controlProxy, IBindableString latitudeBindable, IBindableString longitudeBindable, IBindableString titleBindable) : base (controlProxy, latitudeBindable)
		{
			_longitudeBindable = longitudeBindable;
			_titleBindable = titleBindable;
		}

		public override void Invoke (object currentValue)
		{
			var map = this.ControlProxy.View as DWMapView;
			if (map != null) {

				var nullableLatitude = ValueConverter.ToNullableDouble (_boundControlBindable.Invoke (currentValue));
				var nullableLongtitude = ValueConverter.ToNullableDouble (_longitudeBindable.Invoke (currentValue));
				// Both coordinates must convert to numbers or nothing is added; a null or empty
				// title becomes an empty string.
				if (nullableLatitude != null && nullableLongtitude != null) {
					map.AddAnnotation (nullableLatitude.Value, nullableLongtitude.Value, ValueConverter.ToStringValue (_titleBindable.Invoke (currentValue)).OrWhenNullOrEmpty (string.Empty), string.Empty, true);
				}
			}
		}

		IBindableString _longitudeBindable;
		IBindableString _titleBindable;

	}
}
