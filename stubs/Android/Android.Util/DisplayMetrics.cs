// Stand-in for Mono.Android's Android.Util.DisplayMetrics: the size and density of a screen. Device holds those
// of the stand-in device, a 720 x 1280 phone at 320 dpi (xhdpi), on which the app's layouts are laid out.
namespace Android.Util
{
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public static readonly DisplayMetrics Device = new DisplayMetrics
		{
			WidthPixels = 720,
			HeightPixels = 1280,
			Density = 2f,
			DensityDpi = DisplayMetricsDensity.Xhigh,
			ScaledDensity = 2f,
			Xdpi = 320f,
			Ydpi = 320f,
		};

		public DisplayMetrics()
		{
		}

		public int WidthPixels { get; set; }

		public int HeightPixels { get; set; }

		public float Density { get; set; }

		public DisplayMetricsDensity DensityDpi { get; set; }

		public float ScaledDensity { get; set; }

		public float Xdpi { get; set; }

		public float Ydpi { get; set; }

		public void SetTo(DisplayMetrics o)
		{
			WidthPixels = o.WidthPixels;
			HeightPixels = o.HeightPixels;
			Density = o.Density;
			DensityDpi = o.DensityDpi;
			ScaledDensity = o.ScaledDensity;
			Xdpi = o.Xdpi;
			Ydpi = o.Ydpi;
		}
	}
}
