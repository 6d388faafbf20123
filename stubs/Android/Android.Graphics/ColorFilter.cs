// Stand-in for Mono.Android's Android.Graphics.ColorFilter: changes the colour of each pixel a paint draws.
using SkiaSharp;

namespace Android.Graphics
{
	public partial class ColorFilter : Java.Lang.Object
	{
		internal virtual SKColorFilter CreateNative()
		{
			return null;
		}
	}
}
