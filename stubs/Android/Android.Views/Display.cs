// Stand-in for Mono.Android's Android.Views.Display: the screen of the stand-in device, with the metrics of
// DisplayMetrics.Device.
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
	public partial class Display : Java.Lang.Object
	{
		internal static readonly Display Default = new Display();

		Display()
		{
		}

		public int Width
		{
			get { return DisplayMetrics.Device.WidthPixels; }
		}

		public int Height
		{
			get { return DisplayMetrics.Device.HeightPixels; }
		}

		public void GetSize(Point outSize)
		{
			outSize.X = Width;
			outSize.Y = Height;
		}

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.SetTo(DisplayMetrics.Device);
		}
	}
}
