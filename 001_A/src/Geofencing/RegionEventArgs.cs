/*
 * Carries a circular region's center coordinates, radius and name as event data; the properties
 * can be read or changed only from within the same assembly.
 */
using System;

namespace Geofencing
{
    internal class RegionEventArgs : EventArgs
    {
        private double latitude;
        private double longitude;
        private double radius;
        private string name;

        /// <summary>
        /// Being private, this constructor stops outside code from creating an instance without all
        /// four values.
        /// </summary>
        private RegionEventArgs()
        {

        }

        /// <summary>
        /// Values are stored as given: nothing checks coordinate ranges, a negative radius or a
        /// null name.
        /// </summary>
        public RegionEventArgs(double latitude, double longitude, double radius, string name) : this()
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Radius = radius;
            this.Name = name;
        }

        internal double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        internal double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        internal double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
