/*
 * Carries a latitude, longitude, radius and name as event data, set by the public constructor and
 * reachable only within the assembly through internal properties.
 */
using System;

namespace Geofencing
{
    class GeofenceEventArgs : EventArgs
    {
        private double _latitude;
        private double _longitude;
        private double _radius;
        private string _name;

        /// <summary>
        /// Private, so outside code cannot create an instance without all four values; the public
        /// constructor chains here, but this constructor sets nothing.
        /// </summary>
        private GeofenceEventArgs() { }

        public GeofenceEventArgs(double Latitude, double Longitude, double Radius, string name)
            : this()
        {
            // The parameters share the property names, so this. is needed to assign the properties
            // rather than the parameters themselves.
            this.Latitude = Latitude;
            this.Longitude = Longitude;
            this.Radius = Radius;
            this.Name = name;
        }

        internal double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }
        internal double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        internal double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
        internal string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
