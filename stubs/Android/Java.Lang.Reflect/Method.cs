// Stand-in for Mono.Android's Java.Lang.Reflect.Method: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Java.Lang.Reflect
{
	internal static partial class Method
	{
	}
}
