// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Android.Graphics
{
	public partial class Bitmap : Java.Lang.Object
	{
		int[] pixels;

		public int Width { get; private set; }

		public int Height { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap { Width = width, Height = height, pixels = new int[width * height] };
		}

		public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int row = 0; row < height; row++)
				System.Array.Copy(pixels, offset + row * stride, this.pixels, (y + row) * Width + x, width);
		}

		public int GetPixel(int x, int y)
		{
			return pixels[y * Width + x];
		}

		public sealed partial class Config : Java.Lang.Object
		{
			public static Config Argb8888 { get; } = new Config();
		}
	}
}
