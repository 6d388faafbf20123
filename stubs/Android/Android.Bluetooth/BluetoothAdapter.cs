// Stand-in for Mono.Android's Android.Bluetooth.BluetoothAdapter: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Bluetooth
{
	internal static partial class BluetoothAdapter
	{
	}
}
