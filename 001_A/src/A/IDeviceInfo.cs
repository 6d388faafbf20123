/*
 * Gives device identity and platform details, a string key-value store with an optional default on
 * reads, and screen size. GetDeviceDimensions returns height first, then width.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using AndroidApplication = Android.App.Application;

namespace A
{
	internal interface IDeviceInfo
	{
		void Initialize();
		void SetValue(string key, string value);
		string GetValue(string key);
		string GetValue(string key, string defaultValue);
		string DeviceID { get; }
		string PlatformInfo { get; }
		string PlatformVersion { get; }
		void GetDeviceDimensions(out int height, out int width);
	}
}
