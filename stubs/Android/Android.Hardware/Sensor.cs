// Stand-in for Mono.Android's Android.Hardware.Sensor: a motion sensor (the device has an accelerometer).
namespace Android.Hardware
{
	public sealed partial class Sensor : Java.Lang.Object
	{
		internal Sensor()
		{
		}
	}
}
