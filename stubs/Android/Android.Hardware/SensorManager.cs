// Stand-in for Mono.Android's Android.Hardware.SensorManager: the device's accelerometer. Its listeners are the
// device's (one list, whichever manager registered them); a host shakes the device with Shake, which hands the
// listeners the readings of a shake on the main looper.
using System.Collections.Generic;

namespace Android.Hardware
{
	public partial class SensorManager : Java.Lang.Object
	{
		const float GravityEarth = 9.80665f;

		static readonly Sensor accelerometer = new Sensor();
		static readonly List<ISensorEventListener> listeners = new List<ISensorEventListener>();

		internal SensorManager()
		{
		}

		public Sensor GetDefaultSensor(SensorType type)
		{
			return type == SensorType.Accelerometer ? accelerometer : null;
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			if (sensor == null)
				return false;
			lock (listeners)
				if (!listeners.Contains(listener))
					listeners.Add(listener);
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (listeners)
				listeners.Remove(listener);
		}

		/// <summary>The device is shaken: a swing of three times the earth's gravity to one side, then back.</summary>
		public static void Shake()
		{
			List<ISensorEventListener> targets;
			lock (listeners)
				targets = new List<ISensorEventListener>(listeners);
			var handler = new Android.OS.Handler(Android.OS.Looper.MainLooper);
			foreach (float x in new[] { 3 * GravityEarth, -3 * GravityEarth })
				foreach (var listener in targets)
					handler.Post(() => listener.OnSensorChanged(new SensorEvent(new[] { x, 0, GravityEarth })));
		}
	}
}
