// Stand-in for Google Play services' Android.Gms.Maps.Model.CircleOptions: the settings a circle is added with;
// each setter returns the options so that calls chain.
namespace Android.Gms.Maps.Model
{
	public sealed partial class CircleOptions : Java.Lang.Object
	{
		public LatLng Center { get; private set; }

		public double Radius { get; private set; }

		public int FillColor { get; private set; }

		public int StrokeColor { get; private set; } = unchecked((int)0xFF000000);

		public float StrokeWidth { get; private set; } = 10f;

		public CircleOptions InvokeCenter(LatLng center)
		{
			Center = center;
			return this;
		}

		public CircleOptions InvokeRadius(double radius)
		{
			Radius = radius;
			return this;
		}

		public CircleOptions InvokeFillColor(int color)
		{
			FillColor = color;
			return this;
		}

		public CircleOptions InvokeStrokeColor(int color)
		{
			StrokeColor = color;
			return this;
		}

		public CircleOptions InvokeStrokeWidth(float width)
		{
			StrokeWidth = width;
			return this;
		}
	}
}
