// Stand-in for Mono.Android's Android.Bluetooth.BluetoothAdapter: the device's Bluetooth radio, on, with its LE scanner.
namespace Android.Bluetooth
{
	public sealed partial class BluetoothAdapter : Java.Lang.Object
	{
		BluetoothAdapter()
		{
		}

		public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

		public LE.BluetoothLeScanner BluetoothLeScanner { get; } = new LE.BluetoothLeScanner();
	}
}
