/*
 * Static helpers that decode, scale, crop, compress and store Android bitmaps and drawables.
 * Several decoding paths handle OutOfMemoryError the same way: they call XRU.aci, sleep RetryDelay
 * milliseconds and recurse with one fewer retry, returning null once retries run out. Scaling
 * helpers take a keepSource flag that decides whether the source is passed on to AndroidExtensions
 * after a new bitmap is made. Media-store helpers write a data-URL image and a thumbnail for it
 * through the content resolver.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using Android.App;
using Application = Android.App.Application;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Util;
using Pelvedor;
using Pelvedor.Controls;
using Math = System.Math;
using Point = System.Drawing.Point;
using Resources = Android.Content.Res.Resources;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using Uri = Android.Net.Uri;

#endregion

namespace A
{
	internal static class RLU
	{
		/// <summary>
		/// Number of lock objects the static constructor creates and NextLock cycles through.
		/// </summary>
		private const int LockCount = 2;
		private const int DefaultRetries = 1;
		/// <summary>
		/// Milliseconds to sleep after an OutOfMemoryError before the next decode attempt.
		/// </summary>
		private const int RetryDelay = 50;

		private static List<object> locks;
		private static int lockIndex;

		/// <summary>
		/// Runs once before first use and fills locks with LockCount objects, so the modulo in
		/// NextLock never divides by zero.
		/// </summary>
		static RLU()
		{
			if (!HBU.I<int>(2, 1, 10))
				ZWI.NU(WEB.U(140298));

			locks = new List<object>();
			for (var i = 0; i < LockCount; i++)
				locks.Add(new object());
		}

		private static object NextLock
		{
			// Post-increment cycles the index: with two locks it yields locks[0], locks[1],
			// locks[0] and so on.
			get { return locks[(lockIndex++) % locks.Count]; }
		}

		/// <summary>
		/// A drawable that is not a BitmapDrawable makes the cast null; whenever
		/// AndroidExtensions.Z holds for the cast, the input comes back unchanged, otherwise a
		/// nine-patch is built with the given stretch bounds.
		/// </summary>
		public static Drawable G(Drawable drawable, int top, int left, int bottom, int right, string name=null){ 
			var b = drawable as BitmapDrawable; 
			if(AndroidExtensions.Z((Java.Lang.Object) b))return drawable;
			return Pelvedor.NinePatchBitmapFactory.CreateNinePatchDrawable(b, top, left, bottom, right, name);
		}

		/// <summary>
		/// A positive height means the bitmap is first scaled to width by height; a non-positive
		/// width is then derived from the aspect ratio, so a 200x100 bitmap with height 50 gets
		/// width 200*50/100 = 100.
		/// </summary>
		public static Drawable G(BitmapDrawable drawable, int width=-1, int height=-1){
			if(AndroidExtensions.Z((Java.Lang.Object) drawable))return null;
			bool scale;

			// Locking on the drawable makes concurrent calls for the same instance run one at a
			// time while its bitmap is read and scaled.
			lock(drawable){
				scale = height > 0;
				if(width <= 0){
					width = (int)((float)(drawable.Bitmap.Width * height) / drawable.Bitmap.Height);
				}
				var density = VL.G.Resources.DisplayMetrics.Density;
				// The scaled copy keeps its source bitmap when LBU.N or XRU.UU holds for the
				// drawable; unscaled calls use the drawable itself.
				var source = scale ? G(drawable.Bitmap, width, height, LBU.N(drawable) || XRU.UU(drawable)) : drawable;
				var sourceWidth = source != null ? source.Bitmap.Width : (int)(source.IntrinsicWidth * density);
				var sourceHeight = source != null ? source.Bitmap.Height : (int)(source.IntrinsicHeight * density);
				if(scale){
					// Scaled case: a one-pixel column at the horizontal centre stretches over the
					// full height, so width 100 gives columns 50 to 51.
					var half = sourceWidth / 2;
					return G(source, 0, half, sourceHeight, half + 1);
				}
				// Unscaled case: only the centre pixel stretches, so a 100x40 bitmap gets top 19,
				// left 49, bottom 20, right 50.
				var halfWidth = sourceWidth / 2;
				var halfHeight = sourceHeight / 2;
				return G(drawable, halfHeight - 1, halfWidth - 1, halfHeight, halfWidth);
			}
		}

		/// <summary>
		/// Only the second comma-separated part is Base64-decoded. Returns false when there is no
		/// comma, the bytes don't decode, the insert yields no URI or no mini thumbnail is found;
		/// otherwise returns the thumbnail save result.
		/// </summary>
		public static bool G(string dataUrl)
		{
			var data = dataUrl.Split(new[] {','});
			if (data.Length > 1)
			{
				var imageBuffer = Base64.Decode(data[1], Base64Flags.Default);
				var options = new BitmapFactory.Options();
				var bitmap =
					BitmapFactory.DecodeByteArray(imageBuffer, 0, imageBuffer.Length, options);
				if (bitmap != null)
				{
					// The new image row gets two fields left empty, a date from WDI.W for now, and
					// the MIME type the decoder reported.
					var values = new ContentValues();
					values.Put(WEB.U(83940), string.Empty);
					values.Put(WEB.U(85085), string.Empty);
					values.Put(WEB.U(139676), WDI.W(DateTime.Now));
					values.Put(WEB.U(139695), options.OutMimeType);
					var uri = VL.G.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values); // content://media/external/images/media

					if (uri != null)
					{
						var resolver = VL.G.ContentResolver;
						// PNG is used when the reported MIME type contains the WEB.U(139714) text,
						// otherwise JPEG; the thumbnail is written in the same format.
						var format = options.OutMimeType.Contains(WEB.U(139714))
							? Bitmap.CompressFormat.Png
							: Bitmap.CompressFormat.Jpeg;
						using (var outputStream = resolver.OpenOutputStream(uri)) // open the output-stream. 
						{
							// A failed compression is only logged, so the row inserted above stays
							// and the thumbnail step still runs.
							try
							{
								var compressed = bitmap.Compress(format, 100, outputStream);
							}
							catch (Exception E)
							{
								ZWI.H(E);
							}
						}

						// get the id of the image which was saved in content-database.
						var id = ContentUris.ParseId(uri);
						// get the thumbnail of the saved image. set kind to MINI, for better performance. you can set it to MICRO if you want a even more slim thumbnail.        
						var thumbnailBitmap = MediaStore
							.Images
							.Thumbnails
							.GetThumbnail(
										  resolver,
										  id,
										  ThumbnailKind.MiniKind,
										  null);
						if (thumbnailBitmap == null)
							return false;
						return SaveThumbnail(resolver, thumbnailBitmap, id, 50f, 50f,
									   ThumbnailKind.MicroKind, format);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Scales without keeping the aspect ratio, so 512x384 to 50x50 uses factors 50/512 and
		/// 50/384. Returns true only when the thumbnail row was inserted and writing at quality 100
		/// didn't throw.
		/// </summary>
		private static bool SaveThumbnail(ContentResolver resolver, Bitmap source, long imageId, float width, float height, ThumbnailKind kind,
								Bitmap.CompressFormat format)
		{
			var matrix = new Matrix();
			var scaleWidth = (width / source.Width);
			var scaleHeight = (height / source.Height);
			matrix.SetScale(scaleWidth, scaleHeight);

			// resize thumbnail bitmap and save it.
			var thumbnailBitmapResized = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
			var values = new ContentValues(4);
			values.Put(WEB.U(139721), (int) kind);
			// The long image id is cast to int for this column, so ids above int.MaxValue are
			// truncated.
			values.Put(WEB.U(139730), (int) imageId);
			values.Put(WEB.U(85266), thumbnailBitmapResized.Height);
			values.Put(WEB.U(138022), thumbnailBitmapResized.Width);
			var thumbnailUri = resolver
				.Insert(MediaStore
					.Images
					.Thumbnails
					.ExternalContentUri, values); // content://media/external/images/thumbnails
			if (thumbnailUri != null)
			{
				try
				{
					using (var thumbOut =
						resolver.OpenOutputStream(thumbnailUri))
					{
						thumbnailBitmapResized.Compress(format, 100, thumbOut);
					}
					return true;
				}
				catch (Exception E)
				{
					ZWI.H(E);
				}
			}
			return false;
		}


		/// <summary>
		/// Null data gives null. Only OutOfMemoryError is retried, and the default of 1 allows two
		/// attempts in all; other exceptions reach the caller.
		/// </summary>
		internal static Drawable G(byte[] data, int retries = 1)
		{
			WE.XU(false);
			var size = data != null ? data.Length : 0;
			if (data != null)
			{
				try
				{
                    using (var ms = new MemoryStream(data))
                    {
                        var rs = Drawable.CreateFromStream(ms, string.Empty);
                        return rs;
                    }
				}
				catch (Java.Lang.OutOfMemoryError)
				{
					var freed = XRU.aci();
					if (retries > 0 && data.Length == size)
					{
						Thread.Sleep(RetryDelay);
						return G(data, --retries);
					}
					return null;
				}
			}
			return null;
		}

		private static bool HasSignature(FileStream stream)
		{
			var header = new byte[8];
			stream.Position = 0;
			var reader = new BinaryReader(stream);
			var bytesRead = reader.Read(header, 0, header.Length);

			return HasSignature(header);
		}

		/// <summary>
		/// Each of the first eight bytes is formatted with the WEB.U(139747) format and the joined
		/// text's prefix is checked; arrays shorter than eight bytes throw
		/// IndexOutOfRangeException.
		/// </summary>
		private static bool HasSignature(byte[] header)
		{
			var builder = new StringBuilder();
			int i;
			for (i = 0; i < 8; i++)
				builder.Append(header[i].ToString(WEB.U(139747)));

			string target = builder.ToString();
			if (target.StartsWith(WEB.U(139752))) return true;
			return false;
		}

		/// <summary>
		/// FileShare.None makes the open fail with IOException while another handle has the file
		/// open.
		/// </summary>
		private static byte[] ReadAllBytes(string path)
		{
			byte[] content;
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				using (var rs = new MemoryStream())
				{
					fs.CopyTo(rs);
					content = rs.ToArray();
					rs.Close();
				}
				fs.Close();
			}
			return content;
		}

		/// <summary>
		/// Sets InSampleSize and returns the output size that fits target.Width; a zero target
		/// width returns the original size and leaves InSampleSize untouched.
		/// </summary>
		private static Size MeasureBitmap(BitmapFactory.Options options, Size target)
		{
			try
			{
				if (target.Width == 0)
					return new Size(options.OutWidth, options.OutHeight);

				var byHeight = false;
				// Integer division: a 1000-pixel image for a 300-pixel target gives ratio 3, so
				// the next step picks 2^floor(log2 3) = 2.
				var ratio = byHeight ? options.OutHeight / target.Height : options.OutWidth / target.Width;

				// InSampleSize must be a power of 2 so occasionally images will be larger than the desired width.
				options.InSampleSize = (int) Math.Pow(2, Math.Floor(Math.Log(ratio) / Math.Log(2)));
				// An image narrower than the target gives ratio 0, whose logarithm is negative
				// infinity, so the power casts to 0; here sample size 1 and the original size are
				// used instead.
				if (options.OutWidth <= target.Width)
				{
					options.InSampleSize = 1;
					return new Size(options.OutWidth, options.OutHeight);
				}

				// Height follows the width scale and is rounded: 1000x800 to width 300 gives
				// 800*0.3+0.5 = 240.5, truncated to 240.
				var height = (int) (options.OutHeight*((float) target.Width/(float) options.OutWidth) + 0.5f);
				return new Size(target.Width, height);
			}
			catch (Exception E)
			{
				// On any failure the size reported by the bounds-only decode is returned.
				ZWI.H(WEB.U(139769), E.ToString());
				return new Size(options.OutWidth, options.OutHeight);
			}
		}

		/// <summary>
		/// result is set to data on entry and becomes null only when retries run out after
		/// OutOfMemoryError.
		/// </summary>
		private static DWBitmapDrawable DecodeBitmap(byte[] data, ICacheRequest<string> source, out byte[] result, int retries=1)
		{
			WE.XU(false);
			var size = data.Length;
			result = data;
			var measureBitmap = Size.Empty;
			var options = new BitmapFactory.Options();
			try
			{
				var measured = false;
				// Subsampling by size happens only when the request carries both width and height
				// arguments and both are at least 0; a missing value reads as -1.
				if (source.Arguments != null)
					if (source.Arguments.ContainsKey(WEB.U(138022)) && source.Arguments.ContainsKey(WEB.U(85266)))
					{
						measured = true;
						measureBitmap = new Size(source.GetArgument<int>(WEB.U(138022), -1), source.GetArgument<int>(WEB.U(85266), -1));
						if (measureBitmap.Width > -1 && measureBitmap.Height > -1)
						{
							// A bounds-only decode fills OutWidth and OutHeight without allocating
							// pixels, so MeasureBitmap can choose InSampleSize before the real
							// decode.
							options.InJustDecodeBounds = true;
							using (BitmapFactory.DecodeByteArray(data, 0, data.Length, options))
							{
								measureBitmap = MeasureBitmap(options, measureBitmap);
							}
						}
					}
				if (!measured)
					options.InSampleSize = 1;
				// Scaling is enabled only when a sample size other than 1 was chosen.
				options.InScaled = options.InSampleSize != 1;
				options.InJustDecodeBounds = false;
				options.InPurgeable = true;
				options.InInputShareable = true;
				// Data whose header passes HasSignature decodes as RGB_565 with dithering;
				// anything else decodes as ARGB_8888 without dithering.
				var transp = HasSignature(data);
				options.InPreferredConfig = transp ? Bitmap.Config.Rgb565 : Bitmap.Config.Argb8888;
				options.InDither = transp;
				return new DWBitmapDrawable(BitmapFactory.DecodeByteArray(data, 0, data.Length, options), source.ID,
														 options.InPreferredConfig);
			}
			catch (Java.Lang.OutOfMemoryError)
			{
				var freed = XRU.aci();
				if (retries > 0 && size == data.Length)
				{
					Thread.Sleep(RetryDelay);
					return DecodeBitmap(data, source, out result, --retries);
				}
				result = null;
				return null;
			}
		}
		/// <summary>
		/// Decoded bytes are passed to YV.SB.ImageCache.OU only when they are non-empty and differ
		/// in length from the file bytes. A cache failure is logged and the drawable is still
		/// returned.
		/// </summary>
		internal static Drawable G(string path, ICacheRequest<string> source)
		{
			WE.XU(false);
			var fileData = ReadAllBytes(path);
			byte[] decoded;
			var drawable=DecodeBitmap(fileData, source, out decoded);
			if (decoded != null)
				if (decoded.Length > 0 && fileData.Length != decoded.Length)
					try
					{
						YV.SB.ImageCache.OU(source, decoded);
					}
					catch (Exception E)
					{
						ZWI.H(WEB.U(139836), E.ToString());
					}
			return drawable;
		}
		internal static Drawable G(Drawable drawable, ICacheRequest<string> source)
		{
			WE.XU(false);
			return drawable;
		}
		internal static Drawable G(byte[] data, ICacheRequest<string> source, out byte[] result)
		{
			return DecodeBitmap(data, source, out result, 1);
		}

		internal static byte[] G(Bitmap bitmap)
		{
			return G(bitmap, Bitmap.CompressFormat.Png);
		}

		/// <summary>
		/// A null or recycled bitmap gives null, while any exception is logged and gives an empty
		/// array, so callers can tell the two apart.
		/// </summary>
		internal static byte[] G(Bitmap bitmap, Bitmap.CompressFormat format)
		{
			var bitmapCombo = new MemoryStream();
			byte[] data;
			try
			{
				if (bitmap == null||bitmap.IsRecycled)
					data = null;
				else
				{
					var acquired = false;
					try
					{
						// With the acquired flag, Monitor.Exit runs only if the lock was taken, so
						// compression serializes with other code that locks on this bitmap.
						Monitor.Enter(bitmap, ref acquired);
						bitmap.Compress(format, 100, bitmapCombo);
					}
					finally
					{
						if (acquired)
						{
							Monitor.Exit(bitmap);
						}
					}
					data = bitmapCombo.ToArray();
				}
			}
			catch (Exception E)
			{
				ZWI.C(WEB.U(139913) + E);
				data = new byte[0];
			}
			finally
			{
				bitmapCombo.Dispose();
			}
			return data;
		}

		/// <summary>
		/// A null, empty or missing path gives null; only OutOfMemoryError is retried.
		/// </summary>
		internal static Drawable G(string path, int retries = 1)
		{
			WE.XU(false);
			try
			{
                if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                {
                    return Drawable.CreateFromPath(path);
                }
			}
			catch (Java.Lang.OutOfMemoryError)
			{
				var freed = XRU.aci();
				if (retries > 0)
				{
					Thread.Sleep(RetryDelay);
					return G(path, --retries);
				}
			}
			return null;
		}

		/// <summary>
		/// Existing files are never overwritten and drawables that aren't BitmapDrawable are
		/// skipped; values that are not drawables are only logged.
		/// </summary>
		internal static void G<T>(string path, T value)
		{
			WE.XU(false);
			if (value is Drawable)
			{
				if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
				{
					var df = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				}
				if (!File.Exists(path) && value is BitmapDrawable)
				{
					var ms = new MemoryStream();
					var b = (value as BitmapDrawable).Bitmap;
					try
					{
                        b.Compress(Bitmap.CompressFormat.Png, 100, ms);
                        var bytes = ms.ToArray();
                        File.Create(path).Close();
						File.WriteAllBytes(path, bytes);
					}
					catch (Exception E)
					{
						AndroidExtensions.Debug(E, WEB.U(139980), true, false);
					}
					finally
					{
						// The bitmap is passed to AndroidExtensions.abd whether or not the write
						// succeeded.
						AndroidExtensions.abd(b);
						ms.Dispose();
						b = null;
						ms = null;
					}
				}
			}
			else
			{
				ZWI.H(WEB.U(140031));
			}
		}

		/// <summary>
		/// Tries JPEG qualities 100, 80, 60, 40 and 20 in turn; against maxSize 50000, sizes of
		/// 120000, 70000 and 45000 stop at quality 60. Quality 100 returns the original bitmap,
		/// lower ones a bitmap decoded from the smaller bytes. Returns null, with compressed null,
		/// when nothing fits or Compress fails.
		/// </summary>
		internal static Bitmap G(Bitmap bitmap, int maxSize, out byte[] compressed)
		{
			WE.XU(false);
			compressed = null;
			using (var ms = new MemoryStream())
			{
				for (var quality = 100; quality > 0; quality -= 20)
				{
					if (bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, ms))
					{
						if (ms.Length <= maxSize)
						{
							compressed = ms.ToArray();
							ms.Position = 0;
							return 100 == quality ? bitmap :BitmapFactory.DecodeStream(ms);
						}
						// Clearing the stream keeps the next attempt's bytes from being appended
						// to this one's.
						ms.SetLength(0);
					}
					else break;
				}
			}
			return null;
		}
		/// <summary>
		/// Same quality search as above, without returning the compressed bytes.
		/// </summary>
		internal static Bitmap G(Bitmap bitmap, int maxSize)
		{
			WE.XU(false);
			using (var ms = new MemoryStream())
			{
				for (var quality = 100; quality > 0; quality -= 20)
				{
					if (bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, ms))
					{
						if (ms.Length <= maxSize)
						{
							ms.Position = 0;
							return 100 == quality ? bitmap :BitmapFactory.DecodeStream(ms);
						}
						ms.SetLength(0);
					}else break;
				}
			}
			return null;
		}
		internal static Bitmap G(ContentResolver resolver, string uri, int targetHeight, int targetWidth)
		{
			return G(resolver, Uri.Parse(uri), targetHeight, targetWidth);
		}

		/// <summary>
		/// Note the height-first parameter order. The bounds-only pass consumes the first stream,
		/// so a second one is opened for the real decode; both are closed in finally, and any
		/// exception is logged and leaves null.
		/// </summary>
		internal static Bitmap G(ContentResolver resolver, Uri uri, int targetHeight, int targetWidth)
		{
			WE.XU(false);
			Stream input = null;
			Stream output = null;
			Bitmap bitmap = null;
			try
			{
				input = resolver.OpenInputStream(uri);

				//Decode image size
				var o = new BitmapFactory.Options();
				o.InJustDecodeBounds = true;
				var bitmap1 = BitmapFactory.DecodeStream(input, null, o);

				//Find the correct scale value.
				var heightDelta = Math.Abs(o.OutHeight - targetHeight);
				var widthDelta = Math.Abs(o.OutWidth - targetWidth);
				// Subsamples along the dimension that differs more from its target: 4000x3000 for
				// 800x600 has deltas 3200 and 2400, so width wins, ratio 4000/800 = 5 and
				// InSampleSize becomes 4.
				var byHeight = heightDelta >= widthDelta;
				// 16kB
				if (o.OutHeight*o.OutWidth*2/*rgb*/ >= 2048*8)
				{
					// Images under 8192 pixels decode at full size. A zero target in the chosen
					// dimension throws DivideByZeroException here, which is caught, so null is
					// returned.
					var ratio = byHeight ? o.OutHeight/targetHeight : o.OutWidth/targetWidth;
					// InSampleSize must be a power of 2 so occasionally images will be larger than the desired width.
					o.InSampleSize =
						(int) Math.Pow(2, Math.Floor(Math.Log(ratio)/Math.Log(2)));
				}
				o.InJustDecodeBounds = false;
				output = resolver.OpenInputStream(uri);
				bitmap = BitmapFactory.DecodeStream(output, null, o);
			}
			catch (Exception E)
			{
				ZWI.H(WEB.U(140116), E.ToString());
			}
			finally
			{
				if (input != null)
				{
					input.Close();
					input.Dispose();
					input = null;
				}
				if (output != null)
				{
					output.Close();
					output.Dispose();
					output = null;
				}
			}
			return bitmap;
		}


		/// <summary>
		/// Crops the top-left region, clamped to the bitmap's size, with an identity matrix. The
		/// using block disposes the input drawable before returning, so callers must not reuse it.
		/// </summary>
		internal static DWBitmapDrawable acn(BitmapDrawable drawable, int width, int height)
		{
			WE.XU(false);
			
			if (drawable == null)
				return null;
			var matrix = new Matrix(); 
			var rss = matrix.PostScale(1f, 1f);
			using (var bmd = drawable)
			{
				var cropped = new DWBitmapDrawable(Bitmap.CreateBitmap(drawable.Bitmap, 0, 0, Math.Min(width, drawable.Bitmap.Width), Math.Min(height, drawable.Bitmap.Height), matrix, true));
                    cropped.BitmapConfig = HBU.N<DWBitmapDrawable, Bitmap.Config>(drawable as DWBitmapDrawable, d => d.BitmapConfig);
				return cropped;
			}
		}

		/// <summary>
		/// keepSource defaults to false here, unlike in acp.
		/// </summary>
		internal static DWBitmapDrawable G(Bitmap bitmap, int width, int height, bool keepSource = false)
		{
			WE.XU(false);
			var scaled = acp(bitmap, width, height, keepSource);
			var result = new DWBitmapDrawable(scaled);
			return result;
		}

		/// <summary>
		/// When keepSource is false and Android returned a new bitmap, the source is passed to
		/// AndroidExtensions.abd; a same-size request can return the source itself, which is then
		/// left alone.
		/// </summary>
		internal static Bitmap acp(Bitmap bitmap, int width, int height, bool keepSource = true)
		{
            var aa = Bitmap.CreateScaledBitmap(bitmap, width, height, true);
			if (!keepSource)
				if (aa != bitmap)
				{
					AndroidExtensions.abd(bitmap);
				}

			return aa;
		}

		/// <summary>
		/// Null or non-bitmap drawables give null, and two non-positive bounds return the drawable
		/// unchanged; otherwise it is scaled to the aspect-fitting size.
		/// </summary>
		internal static BitmapDrawable G(Drawable drawable, int width, int height, bool keepSource=false)
		{
			
			if (drawable == null || !(drawable is BitmapDrawable))
				return null;
			if (width <= 0 && height <= 0){
				return drawable as BitmapDrawable;
			}
			try
			{
				var size = G(width, height, drawable.IntrinsicWidth, drawable.IntrinsicHeight);

				var mm = ((BitmapDrawable) drawable).Bitmap;
				if (mm == null) return drawable as BitmapDrawable;
				Bitmap nn = null;
				try
				{
					// Scaling runs without filtering; a failure is logged and leaves nn null, so
					// the method returns null.
					nn = Bitmap.CreateScaledBitmap(mm, (int) size.Width, (int) size.Height, false);
				}
				catch (Exception E)
				{
					AndroidExtensions.Debug(E, null, true, false);
				}
				// With keepSource false the source is passed to AndroidExtensions.Z whenever the
				// new bitmap differs from it, including when scaling failed.
				if(!keepSource)
					if (mm != nn)
					{
						AndroidExtensions.Z(drawable, true);
					}
				return (nn != null) ? new BitmapDrawable(Application.Context.Resources, nn) : null;
			}
			catch (Exception E)
			{
				ZWI.NU(WEB.U(140191), E.Message);
			}
			return null;
		}

		/// <summary>
		/// Uses one ratio for both sides, and a non-positive bound takes the other's ratio. 400x300
		/// into 200x0 gives 200x150; into 200x200 the smaller ratio 0.5 beats 0.667, again 200x150.
		/// Results are truncated, and a non-positive source gives SizeF.Empty.
		/// </summary>
		internal static SizeF G(int width, int height, int sourceWidth, int sourceHeight)
		{
			if (sourceHeight <= 0 || sourceWidth <= 0)
				return SizeF.Empty;
			var widthRatio = (double) width/sourceWidth;
			var heightRatio = (double) height/sourceHeight;
			if (width <= 0)
				widthRatio = heightRatio;
			if (height <= 0)
				heightRatio = widthRatio;

			var ratio = Math.Min(widthRatio, heightRatio);

			var newWidth = (int) (sourceWidth*ratio);
			var newHeight = (int) (sourceHeight*ratio);

			return new SizeF(newWidth, newHeight);
		}

		internal static NinePatchDrawable G(int resourceId, Context context)
		{
			WE.XU(false);
			var im = BitmapFactory.DecodeResource(context.Resources, resourceId);
			var chunk = im.GetNinePatchChunk();
			// Wraps the decoded bitmap with its own nine-patch chunk and empty padding.
			return new NinePatchDrawable(im, chunk, new Rect(), null);
              
		}

		internal static Bitmap G(int resourceId, int width, int height, Context context)
		{
			WE.XU(false);
			var drawable = G(resourceId, context);
			drawable.SetBounds(0, 0, width, height);
			var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			var canvas = new Canvas(bitmap);
			// Draws the nine-patch stretched to the requested size into a new ARGB_8888 bitmap.
			drawable.Draw(canvas);

			return bitmap;
		}

		internal static Drawable G(int resourceId)
		{
			return ZRU.Q(resourceId);
		}

		internal static int G(string name, bool system = true)
		{
			// Searches the WEB.U(92502) package when system is true and the app's package
			// otherwise; GetIdentifier returns 0 when nothing matches.
			return Application.Context.Resources.GetIdentifier(name, WEB.U(137786),
				system ? WEB.U(92502) : Application.Context.PackageName);
		}

		internal static Uri G(Context context)
		{
			var state = Android.OS.Environment.ExternalStorageState;
			// When the state equals the WEB.U(82142) text, the empty row goes to external media,
			// otherwise to internal.
			var mounted = state.Equals(WEB.U(82142));
			using (var values = new ContentValues())
			{
				return context.ContentResolver.Insert(mounted
												? MediaStore.Images.Media.ExternalContentUri
												: MediaStore.Images.Media.InternalContentUri, values);
			}
		}
	}
}
