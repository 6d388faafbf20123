// Stand-in for Mono.Android's Android.Hardware.Display.DisplayManager: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Hardware.Display
{
	internal static partial class DisplayManager
	{
	}
}
