// Stand-in for Mono.Android's Android.Bluetooth.LE.ScanCallback: what a scan reports to the app.
namespace Android.Bluetooth.LE
{
	public abstract partial class ScanCallback : Java.Lang.Object
	{
		public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result)
		{
		}
	}
}
