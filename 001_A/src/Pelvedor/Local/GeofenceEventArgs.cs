/*
 * Carries a geofence's latitude, longitude, radius and name as event data in mutable fields.
 */
using System;

namespace Pelvedor.Local
{
    internal class GeofenceEventArgs : EventArgs
    {
        double latitude;
        double longitude;
        double radius;
        string name;

        /// <summary>
        /// Private, and chained by the public constructor, so code outside the class must supply
        /// all four values.
        /// </summary>
        GeofenceEventArgs()
        {
        }
        public GeofenceEventArgs(double latitude, double longitude, double radius, string name) : this()
        {
            // Values are stored as given, with no range or null checks.
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }

        internal double Latitude { get => latitude; set => latitude = value; }
        internal double Longitude { get => longitude; set => longitude = value; }
        internal double Radius { get => radius; set => radius = value; }
        internal string Name { get => name; set => name = value; }
    }
}
