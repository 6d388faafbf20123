// Stand-in for Google Play services' Android.Gms.Location.LocationRequest: how often and how precisely a listener
// wants fixes; each setter returns the request so that calls chain.
using System;

namespace Android.Gms.Location
{
	public sealed partial class LocationRequest : Java.Lang.Object
	{
		public const int PriorityHighAccuracy = 100;
		public const int PriorityBalancedPowerAccuracy = 102;
		public const int PriorityLowPower = 104;
		public const int PriorityNoPower = 105;

		LocationRequest()
		{
		}

		internal int Priority { get; private set; } = PriorityBalancedPowerAccuracy;

		internal long Interval { get; private set; } = 3600000;

		public static LocationRequest Create()
		{
			return new LocationRequest();
		}

		public LocationRequest SetPriority(int priority)
		{
			if (priority != PriorityHighAccuracy && priority != PriorityBalancedPowerAccuracy && priority != PriorityLowPower && priority != PriorityNoPower)
				throw new ArgumentException("invalid quality: " + priority, nameof(priority));
			Priority = priority;
			return this;
		}

		public LocationRequest SetInterval(long millis)
		{
			if (millis < 0)
				throw new ArgumentException("invalid interval: " + millis, nameof(millis));
			Interval = millis;
			return this;
		}
	}
}
