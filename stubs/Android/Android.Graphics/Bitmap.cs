// Stand-in for Mono.Android's Android.Graphics.Bitmap: pixels in a SkiaSharp SKBitmap, written out as PNG, JPEG or
// WebP through SkiaSharp's encoders.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
	public sealed partial class Bitmap : Java.Lang.Object
	{
		// As in Mono.Android a class (a Java enum), so an absent config can be null.
		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Alpha8 = new Config("ALPHA_8");
			public static readonly Config Rgb565 = new Config("RGB_565");
			public static readonly Config Argb4444 = new Config("ARGB_4444");
			public static readonly Config Argb8888 = new Config("ARGB_8888");

			readonly string name;

			Config(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return name;
			}
		}

		public enum CompressFormat
		{
			Jpeg,
			Png,
			Webp,
		}

		private SKBitmap native;

		internal Bitmap(SKBitmap native, bool mutable)
		{
			this.native = native;
			IsMutable = mutable;
		}

		internal SKBitmap Native
		{
			get
			{
				if (native == null)
					throw new InvalidOperationException("Can't use a recycled bitmap");
				return native;
			}
		}

		public int Width { get { return Native.Width; } }
		public int Height { get { return Native.Height; } }
		/// <summary>The bytes of its pixels (row bytes times height).</summary>
		public int ByteCount { get { return Native.ByteCount; } }
		public bool IsMutable { get; private set; }

		internal void MakeImmutable()
		{
			IsMutable = false;
		}
		public bool IsRecycled { get { return native == null; } }
		public int Density { get; set; }

		public Config GetConfig()
		{
			switch (Native.ColorType)
			{
				case SKColorType.Alpha8: return Config.Alpha8;
				case SKColorType.Rgb565: return Config.Rgb565;
				case SKColorType.Argb4444: return Config.Argb4444;
				default: return Config.Argb8888;
			}
		}

		private static SKImageInfo Info(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			if (config == Config.Alpha8) return new SKImageInfo(width, height, SKColorType.Alpha8, SKAlphaType.Premul);
			if (config == Config.Rgb565) return new SKImageInfo(width, height, SKColorType.Rgb565, SKAlphaType.Opaque);
			if (config == Config.Argb4444) return new SKImageInfo(width, height, SKColorType.Argb4444, SKAlphaType.Premul);
			return new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
		}

		/// <summary>A new mutable bitmap, all transparent (black for the opaque Rgb565).</summary>
		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			var b = new SKBitmap(Info(width, height, config));
			b.Erase(SKColors.Transparent);
			return new Bitmap(b, true);
		}

		public static Bitmap CreateBitmap(Bitmap source)
		{
			return new Bitmap(source.Native.Copy(), false);
		}

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			return CreateBitmap(source, x, y, width, height, null, false);
		}

		/// <summary>The given part of source, transformed by m where given (the result is sized to the mapped part).</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
				throw new ArgumentException("the part must lie inside the source bitmap");
			var src = new SKRect(x, y, x + width, y + height);
			SKMatrix matrix = m == null ? SKMatrix.Identity : m.Native;
			SKRect dst = matrix.MapRect(new SKRect(0, 0, width, height));
			// A transformed part may leave corners uncovered, so it gets an alpha channel as on Android.
			var result = new SKBitmap(m == null
				? new SKImageInfo(width, height, source.Native.ColorType, source.Native.AlphaType)
				: new SKImageInfo(Math.Max(1, (int)Math.Round(dst.Width)), Math.Max(1, (int)Math.Round(dst.Height)), SKColorType.Rgba8888, SKAlphaType.Premul));
			result.Erase(SKColors.Transparent);
			using (var canvas = new SKCanvas(result))
			using (SKImage image = SKImage.FromBitmap(source.Native))
			using (var paint = new SKPaint { IsAntialias = filter })
			{
				canvas.Translate(-dst.Left, -dst.Top);
				canvas.Concat(matrix);
				canvas.DrawImage(image, src, new SKRect(0, 0, width, height), Sampling(filter), paint);
			}
			return new Bitmap(result, false);
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			if (dstWidth == src.Width && dstHeight == src.Height)
				return src;
			var result = new SKBitmap(new SKImageInfo(dstWidth, dstHeight, src.Native.ColorType, src.Native.AlphaType));
			result.Erase(SKColors.Transparent);
			using (var canvas = new SKCanvas(result))
			using (SKImage image = SKImage.FromBitmap(src.Native))
				canvas.DrawImage(image, new SKRect(0, 0, dstWidth, dstHeight), Sampling(filter));
			return new Bitmap(result, false);
		}

		internal static SKSamplingOptions Sampling(bool filter)
		{
			return filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest);
		}

		public Bitmap Copy(Config config, bool isMutable)
		{
			Bitmap copy = CreateBitmap(Width, Height, config);
			using (var canvas = new SKCanvas(copy.Native))
				canvas.DrawBitmap(Native, 0, 0);
			copy.IsMutable = isMutable;
			return copy;
		}

		/// <summary>Only bitmaps decoded from compiled (aapt) nine-patch resources carry a chunk. There are none here,
		/// so, as Android answers for every other bitmap, there is no chunk.</summary>
		public byte[] GetNinePatchChunk()
		{
			return null;
		}

		/// <summary>The colour at x,y as a non-premultiplied ARGB int.</summary>
		public int GetPixel(int x, int y)
		{
			CheckXY(x, y);
			return unchecked((int)(uint)Native.GetPixel(x, y));
		}

		/// <summary>Copies rows of ARGB ints from pixels (stride ints a row, from offset) into the rectangle at x,y.</summary>
		public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int row = 0; row < height; row++)
				for (int col = 0; col < width; col++)
					Native.SetPixel(x + col, y + row, new SKColor(unchecked((uint)pixels[offset + row * stride + col])));
		}

		private void CheckXY(int x, int y)
		{
			if (x < 0 || x >= Width || y < 0 || y >= Height)
				throw new ArgumentException("x and y must lie inside the bitmap");
		}

		/// <summary>Writes the bitmap to the stream in the format; quality 0..100 counts for JPEG and WebP only.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			if (quality < 0 || quality > 100)
				throw new ArgumentException("quality must be 0..100");
			SKEncodedImageFormat f = format == CompressFormat.Png ? SKEncodedImageFormat.Png
				: format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
			SKBitmap pixels = Native;
			if (pixels.ColorType != SKColorType.Rgba8888 && pixels.ColorType != SKColorType.Bgra8888)
			{
				// The encoders take 8-bit channels: widen the small formats first.
				pixels = new SKBitmap(new SKImageInfo(Width, Height, SKColorType.Rgba8888, pixels.AlphaType == SKAlphaType.Opaque ? SKAlphaType.Opaque : SKAlphaType.Premul));
				Native.CopyTo(pixels, SKColorType.Rgba8888);
			}
			try
			{
				return pixels.Encode(stream, f, quality);
			}
			finally
			{
				if (pixels != native)
					pixels.Dispose();
			}
		}

		public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
		{
			return Task.Run(() => Compress(format, quality, stream));
		}

		/// <summary>Frees the pixels. Dispose does not: as on Xamarin it only lets go of this handle, and views
		/// that show the bitmap keep drawing it.</summary>
		public void Recycle()
		{
			if (native != null)
			{
				native.Dispose();
				native = null;
			}
		}
	}
}
