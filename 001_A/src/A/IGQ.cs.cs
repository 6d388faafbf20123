/*
 * Contract for device information: an Initialize call, string key-value storage with an optional
 * default on lookup, device id, name and OS version, and a screen size returned through out
 * parameters.
 */
namespace A
{
    internal interface IDeviceInformation
    {
        void Initialize();
        void SetValue(string key, string value);
        string GetValue(string key);
        string GetValue(string key, string defaultValue);
        string DeviceID { get;}
        string DeviceName { get; }
        string OperatingSystemVersion { get; }
        void GetScreenSize(out int width, out int height);
    }
}
