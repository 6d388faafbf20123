// Stand-in for Mono.Android's Javax.Net.Ssl.SSLContext: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Javax.Net.Ssl
{
	internal static partial class SSLContext
	{
	}
}
