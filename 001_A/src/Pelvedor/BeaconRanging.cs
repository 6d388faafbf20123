using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Bluetooth.LE;

namespace Pelvedor
{
	/// <summary>
	/// Ranges the regions of the BeaconProvider through Android's Bluetooth LE scanner: each iBeacon advertisement (Apple's
	/// manufacturer data 0x02 0x15: proximity UUID, major, minor and measured power) of a region's UUID becomes a scan
	/// with its distance and range, which the provider adds and updates its lists with.
	/// </summary>
	internal class BeaconRanging : ScanCallback
	{
		const int AppleCompanyId = 0x004C;

		private readonly BeaconProvider provider;

		private readonly List<BeaconRegion> regions;

		public BeaconRanging(BeaconProvider provider, List<BeaconRegion> regions)
		{
			this.provider = provider;
			this.regions = regions;
		}

		public void Start()
		{
			BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StartScan(this);
		}

		public void Stop()
		{
			BluetoothAdapter.DefaultAdapter?.BluetoothLeScanner?.StopScan(this);
		}

		public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
		{
			var data = result.ScanRecord?.GetManufacturerSpecificData(AppleCompanyId);
			if (data == null || data.Length < 23 || data[0] != 0x02 || data[1] != 0x15)
			{
				return;
			}

			var uuid = new Guid(Convert.ToHexString(data, 2, 16)).ToString();
			var region = this.regions.FirstOrDefault(r => uuid.Equals(r.Uuid, StringComparison.OrdinalIgnoreCase));
			if (region == null)
			{
				return;
			}

			var scan = new BeaconScan
			{
				ProximityUuid = region.Uuid,
				Major = data[18] << 8 | data[19],
				Minor = data[20] << 8 | data[21],
				TXPower = (sbyte)data[22],
				Rssi = result.Rssi
			};
			scan.Distance = BeaconScan.CalculateDistance(scan.TXPower, scan.Rssi);
			// The ranges of BeaconProvider.ProximityNames: immediate within half a metre, near within three, else far.
			scan.Range = scan.Distance < 0.5 ? 3 : scan.Distance < 3.0 ? 2 : 1;

			this.provider.AddScan(scan);
			this.provider.Update(scan);
		}
	}
}
