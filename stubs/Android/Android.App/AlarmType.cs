// Stand-in for Mono.Android's Android.App.AlarmType: the clock an alarm's time is on.
namespace Android.App
{
	public enum AlarmType
	{
		RtcWakeup = 0,
	}
}
