// Stand-in for Mono.Android's Android.Graphics.Bitmap (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public sealed partial class Bitmap : Java.Lang.Object
	{
		public enum Config
		{
			Alpha8,
			Rgb565,
			Argb4444,
			Argb8888,
		}

		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}
	}
}
