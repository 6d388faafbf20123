// Stand-in for Mono.Android's Android.Bluetooth.LE.ScanResult: one advertisement received, with its signal strength.
namespace Android.Bluetooth.LE
{
	public sealed partial class ScanResult : Java.Lang.Object
	{
		internal ScanResult(ScanRecord scanRecord, int rssi)
		{
			ScanRecord = scanRecord;
			Rssi = rssi;
		}

		public ScanRecord ScanRecord { get; }

		/// <summary>The received signal strength in dBm.</summary>
		public int Rssi { get; }
	}
}
