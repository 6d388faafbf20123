/*
 * Declares device information: initialization, string key-value storage with optional defaults,
 * device ID, model, OS version and screen size via out parameters.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Pelvedor;


namespace A
{
	internal interface IDeviceInfo
	{
		void Initialize();

		void SetValue(string key, string value);
		string GetValue(string key);
		string GetValue(string key, string defaultValue);

		string DeviceID { get; }
		string Model { get; }
		string OsVersion { get; }

		void GetScreenSize(out int width, out int height);
	}
}
