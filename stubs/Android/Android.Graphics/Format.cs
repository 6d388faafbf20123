// Stand-in for Mono.Android's Android.Graphics.Format (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public enum Format
	{
		Unknown = 0,
		Translucent = -3,
		Transparent = -2,
		Opaque = -1,
	}
}
