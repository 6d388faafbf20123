// Stand-in for Mono.Android's Android.Hardware.ISensorEventListener: takes a sensor's readings.
using Android.Runtime;

namespace Android.Hardware
{
	public partial interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);

		void OnSensorChanged(SensorEvent e);
	}
}
