// Stand-in for Mono.Android's Android.Media.ExifInterface: reads the EXIF tags of an image file. The orientation
// tag is read through SkiaSharp's codec, whose encoded origin carries the EXIF orientation value (1-8).
using SkiaSharp;

namespace Android.Media
{
	public partial class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";

		readonly string filename;

		public ExifInterface(string filename)
		{
			if (filename == null)
				throw new System.ArgumentNullException(nameof(filename));
			this.filename = filename;
		}

		// The tag's value, or defaultValue when the file has no such tag or cannot be read.
		public int GetAttributeInt(string tag, int defaultValue)
		{
			if (tag != TagOrientation || !System.IO.File.Exists(filename))
				return defaultValue;
			using (var codec = SKCodec.Create(filename))
			{
				if (codec == null)
					return defaultValue;
				return (int)codec.EncodedOrigin;
			}
		}
	}
}
