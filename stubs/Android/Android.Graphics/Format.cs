// Stand-in for Mono.Android's Android.Graphics.Format: pixel formats (opacity of a drawable, format of a surface).
namespace Android.Graphics
{
	public enum Format
	{
		Unknown = 0,
		Translucent = -3,
		Transparent = -2,
		Opaque = -1,
		Rgba8888 = 1,
		Rgbx8888 = 2,
		Rgb888 = 3,
		Rgb565 = 4,
	}
}
