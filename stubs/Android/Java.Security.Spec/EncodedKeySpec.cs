// Stand-in for Mono.Android's Java.Security.Spec.EncodedKeySpec: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Security.Spec
{
	internal static partial class EncodedKeySpec
	{
	}
}
