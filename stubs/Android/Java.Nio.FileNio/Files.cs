// Stand-in for Mono.Android's Java.Nio.FileNio.Files: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Nio.FileNio
{
	internal static partial class Files
	{
	}
}
