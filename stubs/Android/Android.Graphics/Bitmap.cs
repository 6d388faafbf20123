// Stand-in for Mono.Android's Android.Graphics.Bitmap (minimal, for the app stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public sealed partial class Bitmap : Java.Lang.Object
	{
	}
}
