/*
 * Device identity, platform, OS version, key-value storage with optional defaults, and screen size
 * returned through out parameters.
 */
namespace Pelvedor.Core
{
	internal interface IDeviceInfo
	{
		void Initialize();

		void SetValue(string key, string value);
		string GetValue(string key);
		string GetValue(string key, string defaultValue);

		string DeviceID { get; }
		string Platform { get; }
		string OSVersion { get; }

		void GetScreenSize(out int width, out int height);
	}
}
