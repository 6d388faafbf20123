// Stand-in for Mono.Android's Android.Transitions.TransitionManager: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Transitions
{
	internal static partial class TransitionManager
	{
	}
}
