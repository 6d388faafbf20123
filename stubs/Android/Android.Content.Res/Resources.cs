// Stand-in for Mono.Android's Android.Content.Res.Resources (minimal: named by the maps-extensions binding and the graphics stand-in).
namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
	}
}
