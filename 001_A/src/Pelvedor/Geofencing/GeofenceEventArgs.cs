using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using System;
using Android.Gms.Maps.Model;

namespace Pelvedor.Geofencing
{
    /// <summary>
    /// Event data for one circular geofence. Nothing is validated: any coordinate, radius or null
    /// name is stored as given, and every property stays settable after construction.
    /// </summary>
    class GeofenceEventArgs : EventArgs
    {
        private double _latitude;
        private double _longitude;
        private double _radius;
        private string _name;

        private GeofenceEventArgs()
        {
        }

        /// <summary>
        /// Chains to the private constructor so all values pass through the property setters.
        /// </summary>
        public GeofenceEventArgs(double latitude, double longitude, double radius, string name) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }

        internal double Latitude { get => _latitude; set => _latitude = value; }
        internal double Longitude { get => _longitude; set => _longitude = value; }
        internal double Radius { get => _radius; set => _radius = value; }
        internal string Name { get => _name; set => _name = value; }
    }
}
