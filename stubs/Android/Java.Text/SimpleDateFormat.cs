// Stand-in for Mono.Android's Java.Text.SimpleDateFormat: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Text
{
	internal static partial class SimpleDateFormat
	{
	}
}
