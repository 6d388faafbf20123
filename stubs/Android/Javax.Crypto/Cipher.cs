// Stand-in for Mono.Android's Javax.Crypto.Cipher: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Javax.Crypto
{
	internal static partial class Cipher
	{
	}
}
