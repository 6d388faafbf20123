// Stand-in for Mono.Android's Android.Graphics.Typeface (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial class Typeface : Java.Lang.Object
	{
	}
}
