// Stand-in for Mono.Android's Android.Media.ExifInterface: reads the EXIF tags of an image file. The orientation tag
// comes from the image's own metadata through SkiaSharp's codec; other tags are not read and give the default.
using SkiaSharp;

namespace Android.Media
{
	public partial class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";

		readonly string path;

		public ExifInterface(string filename)
		{
			path = filename;
		}

		public int GetAttributeInt(string tag, int defaultValue)
		{
			if (tag != TagOrientation || string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
				return defaultValue;
			using (var codec = SKCodec.Create(path))
			{
				if (codec == null)
					return defaultValue;
				// SkiaSharp's origins carry the EXIF numbers (TopLeft = 1 ... LeftBottom = 8).
				return (int)codec.EncodedOrigin;
			}
		}
	}
}
