// Stand-in for Mono.Android's Android.Hardware.Sensor: a motion sensor (there are none here).
namespace Android.Hardware
{
	public sealed partial class Sensor : Java.Lang.Object
	{
		Sensor()
		{
		}
	}
}
