// Stand-in for Mono.Android's Android.Annotation.TargetApiAttribute: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Annotation
{
	internal static partial class TargetApiAttribute
	{
	}
}
