// Stand-in for Mono.Android's Android.Content.Res.Resources (minimal, for the graphics stand-in; the owner's file
// replaces it).
namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
	}
}
