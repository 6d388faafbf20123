// Stand-in for Mono.Android's Java.Util.Concurrent.Executors: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Util.Concurrent
{
	internal static partial class Executors
	{
	}
}
