using System;

namespace A
{
    /// <summary>
    /// Location and geofence tracking with location updates from Google Play Services.
    /// </summary>
    internal interface QDO
    {
        bool O
        {
            get;
        }

        Pelvedor.Services.Location J
        {
            get;
        }

        event EventHandler<Pelvedor.Services.RegionEventArgs> V;
        event EventHandler<Pelvedor.Services.RegionEventArgs> N;
        event EventHandler C;
        event EventHandler<Android.Gms.Location.LocationEventArgs> R;

        double D(double latitude, double longitude);
        /// <summary>
        /// Tests whether two coordinate points lie within the given radius of each other.
        /// </summary>
        bool X(double latitude, double longitude, double otherLatitude, double otherLongitude, double radius);
        bool H(double latitude, double longitude);
        /// <summary>
        /// Registers a circular fence under an id, which G later removes.
        /// </summary>
        void W(double latitude, double longitude, double radius, string id);
        void G(string id);
        void Z();
        void I();
    }
}
