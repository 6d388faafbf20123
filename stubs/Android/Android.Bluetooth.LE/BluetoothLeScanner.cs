// Stand-in for Mono.Android's Android.Bluetooth.LE.BluetoothLeScanner: the scans that apps started. There is no radio
// here: a host makes the device see an iBeacon's advertisement with See, which each scan's callback gets on the main
// looper.
using System;
using System.Collections.Generic;

namespace Android.Bluetooth.LE
{
	public sealed partial class BluetoothLeScanner : Java.Lang.Object
	{
		/// <summary>Apple's company id, under which an iBeacon advertises.</summary>
		const int Apple = 0x004C;

		/// <summary>The measured power (RSSI at one metre) that the beacons advertise.</summary>
		const byte MeasuredPower = unchecked((byte)-59);

		static readonly List<ScanCallback> scans = new List<ScanCallback>();

		internal BluetoothLeScanner()
		{
		}

		public void StartScan(ScanCallback callback)
		{
			lock (scans)
				scans.Add(callback);
		}

		public void StopScan(ScanCallback callback)
		{
			lock (scans)
				scans.Remove(callback);
		}

		/// <summary>The device receives an iBeacon's advertisement (its proximity UUID, major and minor) at the RSSI.</summary>
		public static void See(Guid uuid, int major, int minor, int rssi)
		{
			var data = new List<byte> { 0x02, 0x15 };
			data.AddRange(Convert.FromHexString(uuid.ToString("N")));
			data.AddRange(new[] { (byte)(major >> 8), (byte)major, (byte)(minor >> 8), (byte)minor, MeasuredPower });
			var result = new ScanResult(new ScanRecord(Apple, data.ToArray()), rssi);
			List<ScanCallback> targets;
			lock (scans)
				targets = new List<ScanCallback>(scans);
			var handler = new Android.OS.Handler(Android.OS.Looper.MainLooper);
			foreach (var callback in targets)
				handler.Post(() => callback.OnScanResult(ScanCallbackType.AllMatches, result));
		}
	}
}
