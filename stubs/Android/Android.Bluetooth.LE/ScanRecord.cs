// Stand-in for Mono.Android's Android.Bluetooth.LE.ScanRecord: an advertisement's data, here its manufacturer-specific
// data under one company id.
namespace Android.Bluetooth.LE
{
	public sealed partial class ScanRecord : Java.Lang.Object
	{
		readonly int manufacturerId;
		readonly byte[] manufacturerData;

		internal ScanRecord(int manufacturerId, byte[] manufacturerData)
		{
			this.manufacturerId = manufacturerId;
			this.manufacturerData = manufacturerData;
		}

		/// <summary>The data that the advertisement carries for the company id; null when it carries none.</summary>
		public byte[] GetManufacturerSpecificData(int manufacturerId)
		{
			return manufacturerId == this.manufacturerId ? manufacturerData : null;
		}
	}
}
