using System;
using System.IO;
using Path = System.IO.Path;
using Android.Graphics;
using Android.Content;
using Android.Provider;
using Android.OS;
using System.Drawing;
using Android.Graphics.Drawables;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using Pelvedor.Controls;

namespace Pelvedor
{
	/// <summary>
	/// An utility class which provides conversion methods for 
	/// bitmap images.
	/// </summary>
	internal static class ImageUtils
	{
		/// <summary>
		/// Size of the lock pool built in the static constructor; values outside 1..10 are only
		/// logged, not rejected.
		/// </summary>
		private const int DECODE_THREADS = 2;
		private const int OUT_OF_MEMORY_RETRIES = 1;
		private const int RETRY_WAIT = 50;
		private static List<object> _memoryLocks;
		private static int _memoryThread;

		/// <summary>
		/// Initializes the <see cref="ImageUtils" /> class.
		/// </summary>
		static ImageUtils() {
			if (!DECODE_THREADS.IsWithin(1, 10)) {
				Log.Debug("Number of decode threads should ly somewhere between 1 and 10");
			}
			// One lock object per decode thread, so MemoryLock can hand them out round robin.
			_memoryLocks = new List<object>();
			for (int i = 0; i < DECODE_THREADS; i++) {
				_memoryLocks.Add(new object());
			}
		}

		private static object MemoryLock {
			get {
				// Round robin over the pool: with 2 locks, successive reads return lock 0, 1, 0,
				// 1. The counter is incremented without synchronization, so concurrent callers may
				// get the same lock.
				return _memoryLocks[_memoryThread++ % _memoryLocks.Count];
			}
		}

		public static Drawable CreateNinePatchDrawable(Drawable drawable, int top, int left, int bottom, int right, string srcName = null) {
			var bitmap = drawable as BitmapDrawable;
			// The "as" cast yields null for a drawable that is not a BitmapDrawable, and that null
			// is what IsDisposed and the factory receive.
			if (bitmap.IsDisposed()) {
				return drawable;
			}
			return NinePatchBitmapFactory.CreateNinePatchDrawable(drawable as BitmapDrawable, top, left, bottom, right, srcName);
		}

		public static Drawable MakeStretchable(BitmapDrawable drawable, int width = -1, int height = -1) {
			if (drawable.IsDisposed()) {
				return null;
			}
			lock (drawable) {
				// A positive height selects the height-based path, which resizes the bitmap and
				// stretches one column; otherwise the drawable is stretched around its center.
				bool isHeightBased = height > 0;

				if (width <= 0) {
					// Width follows the aspect ratio, e.g. a 200x100 bitmap with height 50 gives
					// width 200 * 50 / 100 = 100. If height is also not positive, width becomes
					// zero or negative.
					width = drawable.Bitmap.Width * height / drawable.Bitmap.Height;
				}

				float density = Application.MainContext.Resources.DisplayMetrics.Density;
				// Resources and cached drawables keep their original bitmap alive, because other
				// users still hold it; any other bitmap is destroyed once the resized copy exists.
				var resizedImage = isHeightBased ? ResizeImage(drawable.Bitmap, width, height,
					drawable.IsResource() || DrawableCache.IsCached(drawable)) : 
					drawable;
				var imageWidth = resizedImage != null ? 
					resizedImage.Bitmap.Width : (int)(resizedImage.IntrinsicWidth * density);
				var imageHeight = resizedImage != null ? 
					resizedImage.Bitmap.Height : (int)(resizedImage.IntrinsicHeight * density);
					
				if (isHeightBased) {
					var centerX = imageWidth / 2;
					// Only the single column from centerX to centerX + 1 stretches, for example
					// 50..51 on a 100 pixel wide image, so the left and right edges keep their
					// shape.
					return CreateNinePatchDrawable(resizedImage, 0, centerX, imageHeight, centerX + 1);
				}

				var centerHalfX = imageWidth / 2;
				var centerHalfY = imageHeight / 2;

				// Stretches the one pixel just above and left of the center, for example rows
				// 49..50 and columns 49..50 on a 100x100 image.
				return CreateNinePatchDrawable(drawable, centerHalfY - 1, centerHalfX - 1, centerHalfY, centerHalfX);
			}
		}

		/// <summary>
		/// Saves a base64 encoded image to the gallery.
		/// </summary>
		/// <returns><c>true</c>, if base64 image to gallery was saved, <c>false</c> otherwise.</returns>
		/// <param name="base64String">Base64 encoded string.</param>
		public static bool SaveBase64ImageToGallery(string base64String) {
			// Expects a data URI such as "data:image/png;base64,...": the payload is the part
			// after the first comma. Input without a comma returns false.
			var split = base64String.Split(',');
			if (split.Length > 1) {
				var base64Image = global::Android.Util.Base64.Decode(split[1], global::Android.Util.Base64Flags.Default);
				var options = new BitmapFactory.Options();
				var bitmapOriginal = BitmapFactory.DecodeByteArray(base64Image, 0, base64Image.Length, options);
				if (bitmapOriginal != null) {
					var storedImageData = new ContentValues();
					storedImageData.Put(MediaStore.Images.ImageColumns.Title, string.Empty);
					storedImageData.Put(MediaStore.Images.ImageColumns.Description, string.Empty);
					storedImageData.Put(MediaStore.Images.ImageColumns.DateTaken, DateTime.Now.ToMilisecondTime());
					storedImageData.Put(MediaStore.Images.ImageColumns.MimeType, options.OutMimeType);
					// Insert creates an empty gallery row; the image bytes are written into it
					// afterwards through OpenOutputStream.
					var location = Application.MainContext.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, storedImageData);
					if (location != null) {
						var contentResolver = Application.MainContext.ContentResolver;
						// PNG sources are re-encoded as PNG and everything else as JPEG, so a
						// decoded GIF or WebP is stored as JPEG.
						var format = options.OutMimeType.Contains("png") ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg;
						var thumbNailStream = contentResolver.OpenOutputStream(location);
						using (thumbNailStream) { 
							try {
								// Compression failures are only logged, and the thumbnail step
								// still runs on the row already inserted.
								bitmapOriginal.Compress(format, 100, thumbNailStream);
							} catch (Exception ex) {
								Log.Error(ex);
							}
						}
						var imageId = ContentUris.ParseId(location);
						// The mini thumbnail produced by the media store is used as the source for
						// the 50x50 micro thumbnail stored next.
						var bitmapThumbnail = MediaStore.Images.Thumbnails.GetThumbnail(contentResolver, imageId, ThumbnailKind.MiniKind, null);
						if (bitmapThumbnail == null)
							return false;
						return StoreThumbnail(contentResolver, bitmapThumbnail, imageId, 50F, 50F, ThumbnailKind.MicroKind, format);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Stores the thumbnail.
		/// </summary>
		/// <returns><c><c>true</c></c> if thumbnail should be stored, <c>false</c> otherwise.</returns>
		/// <param name="cr">Cr.</param>
		/// <param name="source">Source.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		/// <param name="kind">Kind.</param>
		private static bool StoreThumbnail(ContentResolver cr, Bitmap source, long id, float width, float height, ThumbnailKind kind, Bitmap.CompressFormat compressFormat) {
			Matrix matrix = new Matrix();
			// Scales to exactly width x height, ignoring aspect ratio: a 512x384 source with 50x50
			// gives scales 0.0977 and 0.1302.
			var scaleWidth = width / source.Width;
			var scaleHeight = height / source.Height;
			matrix.SetScale(scaleWidth, scaleHeight);
			Bitmap thumb = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
			ContentValues values = new ContentValues(4);
			values.Put(MediaStore.Images.Thumbnails.Kind, (int)kind);
			// The media id is narrowed to int for this column, so ids above int.MaxValue wrap.
			values.Put(MediaStore.Images.Thumbnails.ImageId, (int)id);
			values.Put(MediaStore.Images.Thumbnails.Height, thumb.Height);
			values.Put(MediaStore.Images.Thumbnails.Width, thumb.Width);
			var url = cr.Insert(MediaStore.Images.Thumbnails.ExternalContentUri, values);
			if (url != null) {
				try
				{
					using (var thumbOut = cr.OpenOutputStream(url)) {
						thumb.Compress(compressFormat, 100, thumbOut);
					}
					return true;
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the drawable from byte array.
		/// </summary>
		/// <returns>The drawable from data.</returns>
		/// <param name="data">Data.</param>
		internal static Drawable LoadFromData(byte[] data, int retries = OUT_OF_MEMORY_RETRIES) {
			UIManager.CheckRunningInBackground();
			var length = data != null ? data.Length : 0;
			if (data != null) {
				try {
					using (var stream = new MemoryStream(data)) {
						return Drawable.CreateFromStream(stream, string.Empty);
					}
				} catch (Java.Lang.OutOfMemoryError) {
					DrawableCache.LowMemory();
					// data.Length never changes within the call, so only the retry count limits
					// the recursion; with OUT_OF_MEMORY_RETRIES = 1 there is at most one retry.
					if (retries > 0 && data.Length == length) {
						Thread.Sleep(RETRY_WAIT);
						// The cache is trimmed and a short pause given so that memory can be
						// reclaimed before the single retry.
						return LoadFromData(data, --retries);
					}
					return null;
				}
			}
			return null;
		}

		private static bool IsJpg(FileStream fs) {
			byte[] data = new byte[8];
			fs.Position = 0;
			// Reads at most 8 bytes from the start; a shorter file leaves the remaining bytes
			// zero.
			new BinaryReader(fs).Read(data, 0, data.Length);
			return IsJpg(data);
		}

		private static bool IsJpg(byte[] data) {

			StringBuilder hex = new StringBuilder();

			// Indexes 8 bytes, so arrays shorter than 8 throw IndexOutOfRangeException.
			for (int i = 0; i < 8; i++)
				hex.Append(data[i].ToString("X2"));

			// Only the JFIF marker FFD8FFE0 is matched, so JPEGs starting with other APPn markers
			// (for example FFD8FFE1) count as non-JPEG.
			if (hex.ToString().StartsWith("FFD8FFE0")) //for jpg/jpeg
				return true;

			return false;
		}

		private static byte[] ReadFile(string path) {
			byte[] readBuffer;
			// FileShare.None makes the read fail while any other handle has the file open.
			using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				using (MemoryStream memoryStream = new MemoryStream()) {
					fileStream.CopyTo(memoryStream);
					readBuffer = memoryStream.ToArray();
					memoryStream.Close();
				}
				fileStream.Close();
			}
			return readBuffer;
		}

		private static Size CalcBitmapSize(BitmapFactory.Options options, Size requestSize) {
			try {
				// A zero requested width means no scaling: the decoded size is returned and
				// InSampleSize stays at its default.
				if (requestSize.Width == 0) {
					return new Size(options.OutWidth, options.OutHeight);
				}
				// The condition is a constant false, so the ratio always uses widths. It uses
				// integer division, e.g. 1000 / 300 = 3.
				var hRatio = false ? options.OutHeight / requestSize.Height : options.OutWidth / requestSize.Width;
				// Rounds the ratio down to a power of two: ratio 3 gives 2^floor(log2 3) = 2. A
				// ratio of 0 gives Log(0) = -Infinity and a sample size of 0.
				options.InSampleSize = (int)Math.Pow(2, (Math.Floor(Math.Log(hRatio) / Math.Log(2))));
				if (options.OutWidth <= requestSize.Width) {
					options.InSampleSize = 1;
					return new Size(options.OutWidth, options.OutHeight);
				}
				// Keeps the aspect ratio at the requested width, rounding the height: 1000x750 at
				// width 300 gives 300x225.
				return new Size(requestSize.Width, (int)((options.OutHeight * ((float)requestSize.Width / options.OutWidth)) + 0.5f));
			} catch (Exception ex) {
				Log.Error("Error calculating Bitmap size {0}", ex.ToString());
				return new Size(options.OutWidth, options.OutHeight);
			}
		}

		private static DWBitmapDrawable DecodeImage(byte[] data, ICacheRequest<string> request, out byte[] dataOut, int retries = OUT_OF_MEMORY_RETRIES) {
			UIManager.CheckRunningInBackground();
			var length = data.Length;
			dataOut = data;
			Size size = Size.Empty;
			var options = new BitmapFactory.Options();
			try {
				if (request.Arguments != null && request.Arguments.ContainsKey("width") && request.Arguments.ContainsKey("height")) {
					size = new Size(request.GetArgument<int>("width", -1), request.GetArgument<int>("height", -1));
					// Only requests with both width and height present and at least 0 are sampled;
					// otherwise InSampleSize keeps its default.
					if (size.Width > -1 && size.Height > -1) {
						// Calculate inSampleSize
						// First decode with inJustDecodeBounds=true to check dimensions
						options.InJustDecodeBounds = true;
						// With InJustDecodeBounds only the dimensions are read and no pixels are
						// decoded.
						var temp = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
						using (temp) {
							size = CalcBitmapSize(options, size);
						}
					}
				} else {
					options.InSampleSize = 1;
				}
				// Density scaling is turned off when the image is not subsampled.
				options.InScaled = options.InSampleSize == 1 ? false : true;
				// Decode bitmap with inSampleSize set
				options.InJustDecodeBounds = false;
				options.InPurgeable = true;
				options.InInputShareable = true;
				if (IsJpg(data)) {
					// JPEG has no alpha, so the two bytes per pixel of RGB565 suffice, and
					// dithering reduces the banding this causes. Other formats keep ARGB8888 for
					// transparency.
					options.InPreferredConfig = Bitmap.Config.Rgb565;
					options.InDither = true;
				} else {
					options.InPreferredConfig = Bitmap.Config.Argb8888;
					options.InDither = false;
				}
				return new DWBitmapDrawable(BitmapFactory.DecodeByteArray(data, 0, data.Length, options), request.ID, options.InPreferredConfig);
			} catch (Java.Lang.OutOfMemoryError) {
				DrawableCache.LowMemory();
				if (retries > 0 && length == data.Length) {
					Thread.Sleep(RETRY_WAIT);
					return DecodeImage(data, request, out dataOut, --retries);
				}
				// A null dataOut tells FromFile that nothing should be written to the disk cache.
				dataOut = null;
				return null;
			}
		}

		/// <summary>
		/// Creates a Bitmap from file.
		/// </summary>
		/// <returns>The file.</returns>
		/// <param name="path">Path.</param>
		internal static Drawable FromFile(string path, ICacheRequest<string> request) {
			UIManager.CheckRunningInBackground();
			var data = ReadFile(path);
			byte[] bytes;
			var bmp = DecodeImage(data, request, out bytes);
			// dataOut is always either data or null, so the length comparison is never true and
			// the cache write is never reached.
			if (bytes != null && bytes.Length > 0 && data.Length != bytes.Length) {
				try {
					Runtime.ApplicationInstance.ImageCache.WriteToDisk(request, bytes);
				} catch (Exception ex) {
					Log.Error("Error fetching Drawable from file: {0}", ex.ToString());
				}
			}
			return bmp;
		}

		/// <summary>
		/// Returns the fallback drawable for a request.
		/// </summary>
		/// <returns>The input drawable.</returns>
		/// <param name="input">Input.</param>
		/// <param name="request">Request.</param>
		internal static Drawable FromFallbackFile(Drawable input, ICacheRequest<string> request) {
			UIManager.CheckRunningInBackground();
			return input;
		}

		internal static Drawable FromRequest(byte[] data, ICacheRequest<string> request, out byte[] dataOut) {
			return DecodeImage(data, request, out dataOut);
		}

		/// <summary>
		/// Converts a Bitmap object to a byte[] array.
		/// </summary>
		/// <returns>The to byte array.</returns>
		/// <param name="bitmap">Bitmap.</param>
		internal static byte[] BitmapToByteArray(Bitmap bitmap) {
			return BitmapToByteArray(bitmap, Bitmap.CompressFormat.Png);
		}

		/// <summary>
		/// Converts a Bitmap object to a byte[] array.
		/// </summary>
		/// <returns>The to byte array.</returns>
		/// <param name="bitmap">Bitmap.</param>
		internal static byte[] BitmapToByteArray(Bitmap bitmap, Bitmap.CompressFormat compressType) {
			var stream = new MemoryStream();

			try
			{
				// A recycled bitmap cannot be compressed, so it returns null, while a compression
				// error returns an empty array instead.
				if (bitmap == null || bitmap.IsRecycled) {
					return null;
				}
				// Locking on the bitmap serializes compression with other code that locks the same
				// instance.
				lock (bitmap) {
					bitmap.Compress(compressType, 100, stream);
				}

				return stream.ToArray();
			}
			catch (Exception ex)
			{
				Log.Warning("Cannot convert bitmap to stream.\n" + ex, Array.Empty<object>());
				return new byte[0];
			}
			finally
			{
				stream.Dispose();
			}
		}

		/// <summary>
		/// Loads a Drawable from file.
		/// </summary>
		/// <returns>The drawable from file.</returns>
		/// <param name="location">Location.</param>
		/// <param name="retries">Number of retries when out of memory.</param>
		internal static Drawable LoadFromFile(string location, int retries = OUT_OF_MEMORY_RETRIES) {
			UIManager.CheckRunningInBackground();
			try {
				if (!string.IsNullOrEmpty(location) && File.Exists(location)) {
					return Drawable.CreateFromPath(location);
				}
			} catch (Java.Lang.OutOfMemoryError) {
				// Possible out of memory. 
				DrawableCache.LowMemory();
				if (retries > 0) {
					Thread.Sleep(RETRY_WAIT);
					// The retry goes through the existence and empty checks again; retries stop at
					// zero.
					return LoadFromFile(location, --retries);
				}
			}
			return null;
		}

		/// <summary>
		/// Saves a Drawable as PNG.
		/// </summary>
		/// <param name="location">Location.</param>
		/// <param name="image">Image.</param>
		internal static void SaveImageAsPNG<T>(string location, T image) {
			UIManager.CheckRunningInBackground();
			if (image is Drawable) {
				if (!Directory.Exists(Path.GetDirectoryName(location))) {
					Directory.CreateDirectory(Path.GetDirectoryName(location));
				}

				// An existing file is never overwritten, so a changed image at the same location
				// keeps the old contents.
				if (!File.Exists(location)) {
					if (image is BitmapDrawable) {
						var stream = new MemoryStream();
						var bitmap = (image as BitmapDrawable).Bitmap;
						try {
							bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
							byte[] bytes = stream.ToArray();
							File.Create(location).Close();
							File.WriteAllBytes(location, bytes);
						} catch (Exception ex) {
							ex.Debug("Error saving image as PNG", true);
						} finally {
							// The bitmap is destroyed even after a successful save, so the
							// caller's drawable becomes unusable.
							bitmap.Destroy();
							stream.Dispose();
							bitmap = null;
							stream = null;
						}
					}
				}
			} else {
				Log.Error("Image is not an Drawable. Image not saved.");
			}
		}

		/// <summary>
		/// Reduces the size of the byte.
		/// </summary>
		/// <returns>The image byte size.</returns>
		/// <param name="src">Source.</param>
		/// <param name="maxSize">Max size.</param>
		internal static Bitmap ReduceByteSize(Bitmap src, int maxSize, out byte[] bytes) {
			UIManager.CheckRunningInBackground();
			bytes = null;
			using (MemoryStream stream = new MemoryStream()) {
				// lower the quality in steps of 20 until the image fits
				for (int quality = 100; quality > 0 && src.Compress(Bitmap.CompressFormat.Jpeg, quality, stream); quality -= 20) {
					if (stream.Length <= maxSize) {
						bytes = stream.ToArray();
						stream.Position = 0;
						// No need to decode since image quality was not altered
						return quality == 100 ? src : BitmapFactory.DecodeStream(stream);
					}
					// Reset stream length
					stream.SetLength(0);
				}
			}
			return null;
		}

		/// <summary>
		/// Reduces the size of the byte.
		/// </summary>
		/// <returns>The image byte size.</returns>
		/// <param name="src">Source.</param>
		/// <param name="maxSize">Max size.</param>
		internal static Bitmap ReduceByteSize(Bitmap src, int maxSize) {
			UIManager.CheckRunningInBackground();
			using (MemoryStream stream = new MemoryStream()) {
				// lower the quality in steps of 20 until the image fits
				for (int quality = 100; quality > 0 && src.Compress(Bitmap.CompressFormat.Jpeg, quality, stream); quality -= 20) {
					if (stream.Length <= maxSize) {
						stream.Position = 0;
						// No need to decode since image quality was not altered
						return quality == 100 ? src : BitmapFactory.DecodeStream(stream);
					}
					// Reset stream length
					stream.SetLength(0);
				}
			}
			return null;
		}

		/// <summary>
		/// Decodes the image and scales it.
		/// </summary>
		/// <returns>The image and scale.</returns>
		/// <param name="cr">Cr.</param>
		/// <param name="contentURI">Content U.</param>
		/// <param name="targetHeight">Target height.</param>
		/// <param name="targetWidth">Target width.</param>
		internal static Bitmap DecodeImageAndScale(ContentResolver cr, string contentURI, int targetHeight, int targetWidth) {
			return DecodeImageAndScale(cr, global::Android.Net.Uri.Parse(contentURI), targetHeight, targetWidth);
		}

		/// <summary>
		/// Decodes the image and scales it.
		/// </summary>
		/// <returns>The image and scale.</returns>
		/// <param name="cr">Cr.</param>
		/// <param name="contentURI">Content U.</param>
		/// <param name="targetHeight">Target height.</param>
		/// <param name="targetWidth">Target width.</param>
		internal static Bitmap DecodeImageAndScale(ContentResolver cr, global::Android.Net.Uri contentURI, int targetHeight, int targetWidth) {
			UIManager.CheckRunningInBackground();
			Stream stream = null;
			Stream stream2 = null;
			Bitmap resultBmp = null;
			try {
				stream = cr.OpenInputStream(contentURI);
				var options = new BitmapFactory.Options();
				// There are better options than "targetHeight == outHeight",
				// but at least, we avoid bad scaling.
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeStream(stream, null, options);
				// Scales along the axis that is farther from its target: for a 4000x3000 image
				// with target 1000x1000, height differs by 2000 and width by 3000, so width is
				// used.
				var scaleByHeight = Math.Abs(options.OutHeight - targetHeight) >= Math.Abs(options.OutWidth - targetWidth);

				// Images under 8192 pixels (16384 / 2 bytes per pixel) are decoded at full size.
				if (options.OutHeight * options.OutWidth * 2 >= 16384) {
					// Load, scaling to smallest power of 2 that'll get it <= desired dimensions
					var hRatio = scaleByHeight ? options.OutHeight / targetHeight : options.OutWidth / targetWidth;
					options.InSampleSize = (int)Math.Pow(2, (Math.Floor(Math.Log(hRatio) / Math.Log(2))));
				}
				options.InJustDecodeBounds = false;
				// The first stream has been consumed by the bounds pass, so a new stream is opened
				// for the pixel decode.
				stream2 = cr.OpenInputStream(contentURI);
				resultBmp = BitmapFactory.DecodeStream(stream2, null, options);
			} catch (Exception ex) {
				Log.Error("Error decoding and scaling image: {0}", ex.ToString());
			} finally {
                stream?.Close();
                stream?.Dispose();
                stream = null;
                stream2?.Close();
                stream2?.Dispose();
                stream2 = null;
			}
			return resultBmp;
		}

		/// <summary>
		/// Crops the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="image">Image.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		internal static DWBitmapDrawable CropImage(BitmapDrawable image, int width, int height) {
			UIManager.CheckRunningInBackground();
			if (image == null) {
				return null;
			}
			Matrix matx = new Matrix();
			// A scale of 1 leaves the pixels unchanged; the crop always keeps the top-left region.
			matx.PostScale(1, 1);
			// searching for the bitmap release it from memory
			using (image) {
				// Creating the new bitmap object required to store the desired bitmap
				return new DWBitmapDrawable(global::Android.Graphics.Bitmap.CreateBitmap(image.Bitmap, 0, 0, Math.Min(width, image.Bitmap.Width), Math.Min(height, image.Bitmap.Height), matx, true)) { BitmapConfig = ((object)image as DWBitmapDrawable).NotNull(b => b.BitmapConfig) };
			}
		}

		/// <summary>
		/// Resizes the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="bmp">Bitmap.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		internal static DWBitmapDrawable ResizeImage(Bitmap bmp, int width, int height, bool keepBitmapAlive = false) {
			UIManager.CheckRunningInBackground();
			return new DWBitmapDrawable(ResizeImageToBitmap(bmp, width, height, keepBitmapAlive));
		}

		/// <summary>
		/// Resizes the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="bmp">Bitmap.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		internal static Bitmap ResizeImageToBitmap(Bitmap bmp, int width, int height, bool keepBitmapAlive = true) {
			Bitmap res = Bitmap.CreateScaledBitmap(bmp, width, height, true);
			// CreateScaledBitmap can return the same instance when the size is unchanged; that
			// bitmap must not be destroyed.
			if (!keepBitmapAlive && !ReferenceEquals(res, bmp)) {
				bmp.Destroy();
			}
			return res;
		}

		/// <summary>
		/// Resizes the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="image">Image.</param>
		/// <param name="maxWidth">Max width.</param>
		/// <param name="maxHeight">Max height.</param>
		internal static BitmapDrawable ResizeImage(Drawable image, int maxWidth, int maxHeight, bool keepBitmapAlive = false) {
			if (image == null || !(image is BitmapDrawable)) {
				return null;
			}

			if (maxWidth <= 0 && maxHeight <= 0) {
				// With no limits given, the drawable comes back unchanged.
				return image as BitmapDrawable;
			}

			try {
				// Sizing uses the intrinsic, density-adjusted size, not the bitmap's pixel size.
				SizeF newSize = CalculateResize(maxWidth, maxHeight, image.IntrinsicWidth, image.IntrinsicHeight);
				var bmp = ((global::Android.Graphics.Drawables.BitmapDrawable)(object)image).Bitmap;
				if (bmp == null)
					return image as BitmapDrawable;
				Bitmap scaled = null;
				try {
					scaled = Bitmap.CreateScaledBitmap(bmp, (int)newSize.Width, (int)newSize.Height, false);
				} catch (Exception ex) {
					ex.Debug();
				}
				if (!keepBitmapAlive && !ReferenceEquals(bmp, scaled)) {
					// Destroys the source even when scaling threw and scaled is null, so the
					// result is null and the input is gone.
					image.Destroy(true);
				}
				return scaled != null ? new BitmapDrawable(global::Android.App.Application.Context.Resources, scaled) : null;
			} catch (Exception e) {
				Log.Debug("Downloading POI image for Google Maps went wrong: {0}", e.Message);
			}
			return null;
		}

		/// <summary>
		/// Calculates a bitmap resize depending on max height and width.
		/// </summary>
		/// <returns>The resize.</returns>
		/// <param name="maxWidth">Max width.</param>
		/// <param name="maxHeight">Max height.</param>
		/// <param name="currentwidth">Currentwidth.</param>
		/// <param name="currentheight">Currentheight.</param>
		internal static SizeF CalculateResize(int maxWidth, int maxHeight, int currentwidth, int currentheight) {
			if (currentheight <= 0 || currentwidth <= 0) {
				return SizeF.Empty;
			}
			// Keeps the aspect ratio within both limits: 800x600 with max 400x400 gives ratios 0.5
			// and 0.667; the smaller, 0.5, yields 400x300.
			double widthResize = maxWidth / (double)currentwidth;
			double heightResize = maxHeight / (double)currentheight;

			// A limit of zero or less means that side is unbounded and follows the other side's
			// ratio.
			if (maxWidth <= 0) {
				widthResize = heightResize;
			}

			if (maxHeight <= 0) {
				heightResize = widthResize;
			}

			double n = Math.Min(widthResize, heightResize);

			// Truncates, so very small ratios can give a zero dimension.
			int convertedWidth = (int)(currentwidth * n);
			int convertedheight = (int)(currentheight * n);

			return new SizeF(convertedWidth, convertedheight);
		}

		/// <summary>
		/// Gets the ninepatch drawable.
		/// </summary>
		/// <returns>The ninepatch drawable.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="context">Context.</param>
		internal static NinePatchDrawable GetNinepatchDrawable(int id, Context context) {
			UIManager.CheckRunningInBackground();
			var bitmap = BitmapFactory.DecodeResource(context.Resources, id);
			var chunk = bitmap.GetNinePatchChunk();
			// The padding rect is empty, so the drawable adds no content padding.
			return new NinePatchDrawable(bitmap, chunk, new Rect(0, 0, 0, 0), null);
		}

		/// <summary>
		/// Gets the ninepatch bitmap.
		/// </summary>
		/// <returns>The ninepatch bitmap.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="context">Context.</param>
		internal static Bitmap GetNinepatchBitmap(int id, int x, int y, Context context) {
			UIManager.CheckRunningInBackground();
			NinePatchDrawable np = ImageUtils.GetNinepatchDrawable(id, context);
            np.SetBounds(0, 0, x, y);
			// Draws the nine-patch stretched to exactly x by y into a new ARGB bitmap; x or y of
			// zero throws.
			Bitmap bitmap = Bitmap.CreateBitmap(x, y, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			np.Draw(canvas);
			return bitmap;
		}

		internal static Drawable GetResourceDrawable(int resId) {
			return ImageHandler.GetResourceDrawable(resId);
		}

		/// <summary>
		/// Gets the resource identifier.
		/// </summary>
		/// <returns>The resource identifier.</returns>
		/// <param name="name">Resource name</param>
		/// <param name="androidResource">System resource</param>
		internal static int GetResourceId(string name, bool androidResource = true) {
			return global::Android.App.Application.Context.Resources.GetIdentifier(name, "drawable", androidResource ? "android" : global::Android.App.Application.Context.PackageName);
		}

		/// <summary>
		/// Creates a new image entry in the media store.
		/// </summary>
		/// <returns>The image URI.</returns>
		/// <param name="context">Context.</param>
		internal static global::Android.Net.Uri CreateImagePath(Context context) {
			var externalStorageState = global::Android.OS.Environment.ExternalStorageState;
			bool isMounted = externalStorageState == global::Android.OS.Environment.MediaMounted;
			// Without mounted external storage the entry goes into the internal media store.
			return context.ContentResolver.Insert(isMounted ? global::Android.Provider.MediaStore.Images.Media.ExternalContentUri : global::Android.Provider.MediaStore.Images.Media.InternalContentUri, new ContentValues());
		}
	}
}
