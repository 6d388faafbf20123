// Stand-in for Mono.Android's Android.Hardware.SensorDelay: how often a sensor reports.
namespace Android.Hardware
{
	public enum SensorDelay
	{
		Game = 1,
	}
}
