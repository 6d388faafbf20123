// Stand-in for Mono.Android's Android.Graphics.Matrix (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial class Matrix : Java.Lang.Object
	{
	}
}
