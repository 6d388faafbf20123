// Stand-in for Mono.Android's Android.Renderscripts.RenderScript: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Renderscripts
{
	internal static partial class RenderScript
	{
	}
}
