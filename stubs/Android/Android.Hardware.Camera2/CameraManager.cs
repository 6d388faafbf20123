// Stand-in for Mono.Android's Android.Hardware.Camera2.CameraManager: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Hardware.Camera2
{
	internal static partial class CameraManager
	{
	}
}
