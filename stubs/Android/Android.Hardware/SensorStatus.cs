// Stand-in for Mono.Android's Android.Hardware.SensorStatus: how exact a sensor's readings are.
namespace Android.Hardware
{
	public enum SensorStatus
	{
		Unreliable = 0,
	}
}
