// Stand-in for Mono.Android's Android.Net.Http.SslCertificate: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Net.Http
{
	internal static partial class SslCertificate
	{
	}
}
