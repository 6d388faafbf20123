// Stand-in for Mono.Android's Android.Graphics.Bitmap (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial class Bitmap : Java.Lang.Object
	{
	}
}
