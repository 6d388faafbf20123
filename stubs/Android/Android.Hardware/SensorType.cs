// Stand-in for Mono.Android's Android.Hardware.SensorType: the kind of a sensor.
namespace Android.Hardware
{
	public enum SensorType
	{
		Accelerometer = 1,
	}
}
