// Stand-in for Mono.Android's Android.Hardware.SensorManager: this machine has no motion sensors, so there is no
// default sensor and a listener cannot be registered.
namespace Android.Hardware
{
	public partial class SensorManager : Java.Lang.Object
	{
		internal SensorManager()
		{
		}

		public Sensor GetDefaultSensor(SensorType type)
		{
			return null;
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			return sensor != null;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
		}
	}
}
