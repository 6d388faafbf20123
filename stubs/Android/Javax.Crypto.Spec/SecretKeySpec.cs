// Stand-in for Mono.Android's Javax.Crypto.Spec.SecretKeySpec: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Javax.Crypto.Spec
{
	internal static partial class SecretKeySpec
	{
	}
}
