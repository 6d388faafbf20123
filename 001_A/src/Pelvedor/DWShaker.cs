using System;
using Android.Content;
using Android.Hardware;

namespace Pelvedor
{
	/// <summary>
	/// Tells when the device is shaken: listens to the accelerometer while anyone listens to Shaken, and raises it when
	/// the acceleration passes ShakeThreshold times the earth's gravity, at most once per ShakeInterval.
	/// </summary>
	internal sealed class DWShaker : Java.Lang.Object, ISensorEventListener
	{
		const float GravityEarth = 9.80665f;
		const float ShakeThreshold = 2.7f;
		static readonly TimeSpan ShakeInterval = TimeSpan.FromMilliseconds(500);

		static readonly Lazy<DWShaker> shared = new Lazy<DWShaker>(() => new DWShaker());

		readonly object sync = new object();
		Action shaken;
		SensorManager sensorManager;
		DateTime lastShake = DateTime.MinValue;

		internal static DWShaker Shared
		{
			get { return shared.Value; }
		}

		/// <summary>
		/// The accelerometer is listened to from the first handler on until the last one is removed.
		/// </summary>
		internal event Action Shaken
		{
			add
			{
				lock (sync)
				{
					var start = shaken == null;
					shaken += value;
					if (start && shaken != null)
						Start();
				}
			}
			remove
			{
				lock (sync)
				{
					shaken -= value;
					if (shaken == null)
						Stop();
				}
			}
		}

		void Start()
		{
			sensorManager = (SensorManager)global::Android.App.Application.Context.GetSystemService(Context.SensorService);
			if (sensorManager != null)
				sensorManager.RegisterListener(this, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Game);
		}

		void Stop()
		{
			if (sensorManager != null)
				sensorManager.UnregisterListener(this);
			sensorManager = null;
		}

		public void OnSensorChanged(SensorEvent e)
		{
			if (e.Values == null || e.Values.Count < 3)
				return;

			var gX = e.Values[0] / GravityEarth;
			var gY = e.Values[1] / GravityEarth;
			var gZ = e.Values[2] / GravityEarth;
			var gForce = Math.Sqrt(gX * gX + gY * gY + gZ * gZ);
			if (gForce <= ShakeThreshold)
				return;

			Action handlers;
			lock (sync)
			{
				var now = DateTime.UtcNow;
				if (now - lastShake < ShakeInterval)
					return;
				lastShake = now;
				handlers = shaken;
			}
			if (handlers != null)
				handlers();
		}

		public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
		{
		}
	}
}
