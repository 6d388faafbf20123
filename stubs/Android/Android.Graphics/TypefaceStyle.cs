// Stand-in for Mono.Android's Android.Graphics.TypefaceStyle (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}
}
