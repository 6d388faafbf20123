// Stand-in for Google Play services' Android.Gms.Maps.Model.Circle: a circle on a GoogleMap, kept in the map's
// list until removed.
using System;

namespace Android.Gms.Maps.Model
{
	public sealed partial class Circle : Java.Lang.Object
	{
		readonly GoogleMap map;

		internal Circle(GoogleMap map, CircleOptions options)
		{
			this.map = map;
			Center = options.Center ?? throw new ArgumentException("no center in the circle options", nameof(options));
			if (options.Radius < 0)
				throw new ArgumentException("radius is negative", nameof(options));
			Radius = options.Radius;
			FillColor = options.FillColor;
			StrokeColor = options.StrokeColor;
			StrokeWidth = options.StrokeWidth;
		}

		public LatLng Center { get; set; }

		public double Radius { get; set; }

		public int FillColor { get; set; }

		public int StrokeColor { get; set; }

		public float StrokeWidth { get; set; }

		public void Remove()
		{
			map.Circles.Remove(this);
		}
	}
}
