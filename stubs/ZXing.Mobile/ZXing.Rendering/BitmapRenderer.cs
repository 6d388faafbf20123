// Stand-in for ZXing.Net's Android build of ZXing.Rendering.BitmapRenderer: draws a barcode's bit matrix into an
// Android.Graphics.Bitmap, one pixel per module, in the foreground colour on the background colour.
using Android.Graphics;
using ZXing.Common;

namespace ZXing.Rendering
{
	public partial class BitmapRenderer : IBarcodeRenderer<Bitmap>
	{
		public Color Foreground { get; set; } = Color.Black;

		public Color Background { get; set; } = Color.White;

		public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
		{
			return Render(matrix, format, content, null);
		}

		public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			int foreground = Foreground.ToArgb();
			int background = Background.ToArgb();
			int[] pixels = new int[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					pixels[y * width + x] = matrix[x, y] ? foreground : background;
			Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
			return bitmap;
		}
	}
}
