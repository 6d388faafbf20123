// Stand-in for Mono.Android's Android.Graphics.Fonts.FontStyle: a font's weight and slant. The app imports the
// namespace but calls nothing in it yet.
namespace Android.Graphics.Fonts
{
	public sealed partial class FontStyle : Java.Lang.Object
	{
	}
}
