// Stand-in for Mono.Android's Android.Graphics.Bitmap (declaration only; the graphics stand-in holds its members).
namespace Android.Graphics
{
	public sealed partial class Bitmap : Java.Lang.Object
	{
	}
}
