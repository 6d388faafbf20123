// Stand-in for Google Play services' Android.Gms.Maps.Model.CameraPosition: where the map camera looks (target,
// zoom, tilt, bearing), as an immutable value.
using System;
using System.Globalization;

namespace Android.Gms.Maps.Model
{
	public sealed partial class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
		{
			Target = target ?? throw new ArgumentNullException(nameof(target), "null camera target");
			Zoom = zoom;
			Tilt = tilt;
			Bearing = bearing;
		}

		public LatLng Target { get; private set; }

		public float Zoom { get; private set; }

		public float Tilt { get; private set; }

		public float Bearing { get; private set; }


		public override bool Equals(object obj)
		{
			return obj is CameraPosition o && o.Target.Equals(Target) && o.Zoom == Zoom && o.Tilt == Tilt && o.Bearing == Bearing;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Target, Zoom, Tilt, Bearing);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "CameraPosition{{target={0}, zoom={1}, tilt={2}, bearing={3}}}", Target, Zoom, Tilt, Bearing);
		}
	}
}
