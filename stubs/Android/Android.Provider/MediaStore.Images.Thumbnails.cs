// Stand-in for Mono.Android's MediaStore.Images.Thumbnails.GetThumbnail: the thumbnail of an image row of the
// media store that Android.Content.ContentResolver keeps, scaled down from the row's stored image.
namespace Android.Provider
{
	public sealed partial class MediaStore
	{
		public sealed partial class Images
		{
			public sealed partial class Thumbnails
			{
				/// <summary>
				/// The image of row origId (external images collection) fitted into 512x384 (MiniKind),
				/// 96x96 (MicroKind) or 1024x786 (FullScreenKind), keeping its aspect; null when the row or
				/// its data is missing.
				/// </summary>
				public static Android.Graphics.Bitmap GetThumbnail(Android.Content.ContentResolver cr, long origId, ThumbnailKind kind, Android.Graphics.BitmapFactory.Options options)
				{
					Android.Graphics.Bitmap source;
					try
					{
						using (var stream = cr.OpenInputStream(Android.Content.ContentUris.WithAppendedId(Media.ExternalContentUri, origId)))
							source = Android.Graphics.BitmapFactory.DecodeStream(stream, null, options);
					}
					catch (Java.IO.FileNotFoundException)
					{
						return null;
					}
					if (source == null || source.Width <= 0 || source.Height <= 0)
						return source;
					int maxWidth = kind == ThumbnailKind.MicroKind ? 96 : kind == ThumbnailKind.FullScreenKind ? 1024 : 512;
					int maxHeight = kind == ThumbnailKind.MicroKind ? 96 : kind == ThumbnailKind.FullScreenKind ? 786 : 384;
					var scale = System.Math.Min(1.0, System.Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height));
					if (scale >= 1.0)
						return source;
					return Android.Graphics.Bitmap.CreateScaledBitmap(source, System.Math.Max(1, (int)(source.Width * scale)), System.Math.Max(1, (int)(source.Height * scale)), true);
				}
			}
		}
	}
}
