// Stand-in for Mono.Android's Android.App.AlarmManager: sends a pending intent at a wall-clock time, once or
// again at an interval, by a timer of this process. Setting an alarm for the same pending intent replaces it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.App
{
	public partial class AlarmManager : Java.Lang.Object
	{
		readonly Dictionary<PendingIntent, Timer> alarms = new Dictionary<PendingIntent, Timer>();

		internal AlarmManager()
		{
		}

		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			Schedule(triggerAtMillis, Timeout.Infinite, operation);
		}

		public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
		{
			Schedule(triggerAtMillis, Math.Min(Math.Max(1, intervalMillis), 4294967294L), operation);
		}

		void Schedule(long triggerAtMillis, long intervalMillis, PendingIntent operation)
		{
			var due = Math.Min(Math.Max(0, triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()), 4294967294L);
			lock (alarms)
			{
				Cancel(operation);
				alarms[operation] = new Timer(_ =>
				{
					try
					{
						operation.Send();
					}
					catch (PendingIntent.CanceledException)
					{
						Cancel(operation);
					}
				}, null, due, intervalMillis);
			}
		}

		public void Cancel(PendingIntent operation)
		{
			lock (alarms)
			{
				if (alarms.TryGetValue(operation, out var timer))
				{
					timer.Dispose();
					alarms.Remove(operation);
				}
			}
		}
	}
}
