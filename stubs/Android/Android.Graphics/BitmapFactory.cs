// Stand-in for Mono.Android's Android.Graphics.BitmapFactory: decodes PNG, JPEG, GIF, WebP and BMP data into a Bitmap
// through SkiaSharp's codecs. Data that can't be decoded gives null, as on Android.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class BitmapFactory : Java.Lang.Object
	{
		public partial class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;
			public bool InDither { get; set; }
			public bool InScaled { get; set; } = true;
			public bool InPurgeable { get; set; }
			public bool InInputShareable { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
			public string OutMimeType { get; set; }
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return DecodeByteArray(data, offset, length, null);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			if (data == null || offset < 0 || length < 0 || offset + length > data.Length)
				throw new ArgumentOutOfRangeException(nameof(data));
			using (var stream = new MemoryStream(data, offset, length, false))
				return Decode(stream, opts);
		}

		public static Bitmap DecodeStream(Stream stream)
		{
			return DecodeStream(stream, null, null);
		}

		/// <summary>outPadding is for nine-patch images, which are decoded as plain images here; it is left as it is.</summary>
		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			return stream == null ? null : Decode(stream, opts);
		}

		public static Task<Bitmap> DecodeStreamAsync(Stream stream)
		{
			return Task.Run(() => DecodeStream(stream));
		}

		public static Task<Bitmap> DecodeStreamAsync(Stream stream, Rect outPadding, Options opts)
		{
			return Task.Run(() => DecodeStream(stream, outPadding, opts));
		}

		public static Bitmap DecodeFile(string pathName)
		{
			return DecodeFile(pathName, null);
		}

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (pathName == null || !File.Exists(pathName))
				return null;
			using (var stream = File.OpenRead(pathName))
				return Decode(stream, opts);
		}

		// The app's image resource of this number; null when it ships none.
		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
		{
			return DecodeFile(Android.Content.Res.Resources.FileOf(id));
		}

		private static Bitmap Decode(Stream stream, Options opts)
		{
			var data = new MemoryStream();
			stream.CopyTo(data);
			data.Position = 0;
			using (var codec = SKCodec.Create(data))
			{
				if (codec == null)
				{
					if (opts != null)
					{
						opts.OutWidth = opts.OutHeight = -1;
						opts.OutMimeType = null;
					}
					return null;
				}
				SKImageInfo info = codec.Info;
				// Android rounds the sample size down to a power of 2 and divides each side by it.
				int sample = 1;
				if (opts != null)
				{
					while (sample * 2 <= opts.InSampleSize)
						sample *= 2;
					opts.OutMimeType = "image/" + codec.EncodedFormat.ToString().ToLowerInvariant();
					if (opts.InJustDecodeBounds)
					{
						opts.OutWidth = info.Width;
						opts.OutHeight = info.Height;
						return null;
					}
				}
				Bitmap.Config config = opts == null ? Bitmap.Config.Argb8888 : opts.InPreferredConfig;
				var decoded = new SKBitmap(new SKImageInfo(info.Width, info.Height, SKColorType.Rgba8888, SKAlphaType.Premul));
				SKCodecResult decodedResult = codec.GetPixels(decoded.Info, decoded.GetPixels());
				if (decodedResult != SKCodecResult.Success && decodedResult != SKCodecResult.IncompleteInput)
				{
					decoded.Dispose();
					return null;
				}
				int w = Math.Max(1, info.Width / sample), h = Math.Max(1, info.Height / sample);
				bool opaque = info.AlphaType == SKAlphaType.Opaque;
				// Rgb565 holds no alpha, so Android keeps 8888 for images that have one.
				if (config != Bitmap.Config.Rgb565 || !opaque)
					config = config == Bitmap.Config.Alpha8 ? Bitmap.Config.Alpha8 : Bitmap.Config.Argb8888;
				Bitmap result = Bitmap.CreateBitmap(w, h, config);
				using (var canvas = new SKCanvas(result.Native))
				using (SKImage image = SKImage.FromBitmap(decoded))
					canvas.DrawImage(image, new SKRect(0, 0, w, h), Bitmap.Sampling(true));
				decoded.Dispose();
				if (opts != null)
				{
					opts.OutWidth = w;
					opts.OutHeight = h;
				}
				result.MakeImmutable();
				return result;
			}
		}
	}
}
