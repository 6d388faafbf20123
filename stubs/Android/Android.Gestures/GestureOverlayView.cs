// Stand-in for Mono.Android's Android.Gestures.GestureOverlayView: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Gestures
{
	internal static partial class GestureOverlayView
	{
	}
}
