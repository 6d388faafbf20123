// Stand-in for Mono.Android's Android.Graphics.BitmapShader: fills with a bitmap, tiled as asked.
using SkiaSharp;

namespace Android.Graphics
{
	public partial class BitmapShader : Shader
	{
		private readonly Bitmap bitmap;
		private readonly TileMode tileX;
		private readonly TileMode tileY;

		public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY)
		{
			this.bitmap = bitmap;
			this.tileX = tileX;
			this.tileY = tileY;
		}

		internal override SKShader CreateNative()
		{
			return SKShader.CreateBitmap(bitmap.Native, ToNative(tileX), ToNative(tileY));
		}
	}
}
