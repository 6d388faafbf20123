// Stand-in for Mono.Android's Org.Json.JSONObject: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Org.Json
{
	internal static partial class JSONObject
	{
	}
}
