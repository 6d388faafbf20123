/*
 * Locks content by the device's distance from one configured point. The point and the radius are
 * read from the application item once, at construction. Content stays locked unless the current
 * distance to that point is below the radius. Direct unlocking is never offered: Unlock and
 * AllowedToUnlock always answer false, and TryUnlock only reports whether the device is within
 * range.
 */
namespace Pelvedor.CMS.Model
{
    internal sealed class LockGps : LockImpl
    {
        private bool isConfigured;
        private double alwaysLatitude;
        private double alwaysLongitude;
        private double maxDistanceInMeters;
        public LockGps(AppItem applicationItem)
        {
            this.alwaysLatitude = TypeConversion.ToDouble(applicationItem[ContentLockKeys.ContentAlwaysLatitude]);
            this.alwaysLongitude = TypeConversion.ToDouble(applicationItem[ContentLockKeys.ContentAlwaysLongitude]);
            this.maxDistanceInMeters = TypeConversion.ToDouble(applicationItem[ContentLockKeys.ContentMaximumDistanceInMeters]);
            // The lock counts as configured unless all three settings are zero. For example,
            // latitude 0, longitude 0 and distance 0 leave it unconfigured.
            this.isConfigured = !(this.maxDistanceInMeters == 0.0 && this.alwaysLatitude == 0.0 && this.alwaysLongitude == 0.0);

            // A radius below one metre, including zero, is replaced by 50 metres. This check runs
            // after isConfigured is computed, so it does not change that flag.
            if (this.maxDistanceInMeters < 1.0)
            {
                this.maxDistanceInMeters = 50.0;
            }
        }

        internal override bool Unlock(LockedMessageDisplayOptions message)
        {
            return false;
        }

        internal override bool AllowedToUnlock
        {
            get { return false; }
        }

        internal override bool TryUnlock(LockedMessageDisplayOptions message)
        {
            if (this.isConfigured)
            {
                // The comparison is strict, so with a 50 m radius a distance of exactly 50 does
                // not unlock.
                return GeoLocation.Tracker.Current.GetDistance(this.alwaysLatitude, this.alwaysLongitude) < this.maxDistanceInMeters;
            }

            return false;
        }

        internal override bool IsContentLocked()
        {
            if (this.isConfigured)
            {
                double distance = GeoLocation.Tracker.Current.GetDistance(this.alwaysLatitude, this.alwaysLongitude);
                // NaN compares false against any number, so it is tested explicitly to keep the
                // content locked.
                bool valueIsLocked = double.IsNaN(distance) || distance >= this.maxDistanceInMeters;

                LogEntry.Write(
                    "Debug",
                    "The distance {0} and locked from {1} is {2}",
                    distance,
                    this.maxDistanceInMeters,
                    valueIsLocked ? "true" : "false");

                return valueIsLocked;
            }

            // Without a configured point, the content is always treated as locked.
            return true;
        }
    }
}
