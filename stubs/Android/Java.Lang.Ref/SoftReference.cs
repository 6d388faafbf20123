// Stand-in for Mono.Android's Java.Lang.Ref.SoftReference: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Lang.Ref
{
	internal static partial class SoftReference
	{
	}
}
