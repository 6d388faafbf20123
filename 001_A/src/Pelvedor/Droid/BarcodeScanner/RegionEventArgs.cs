/*
 * Event data for a named circular region: its centre latitude and longitude plus a radius, set by
 * the public constructor and visible only inside this assembly.
 */
using System;

namespace Pelvedor.Droid.BarcodeScanner
{
    class RegionEventArgs : EventArgs
    {
        double latitude;
        double longitude;
        double radius;
        string name;
        RegionEventArgs() { }
        /// <summary>
        /// Stores each argument unchanged through its setter; nothing checks ranges, so a negative
        /// radius or a null name is accepted.
        /// </summary>
        public RegionEventArgs(double latitude,double longitude,double radius ,string name) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }
        internal double Latitude { get { return latitude; } set { latitude = value; } }
        internal double Longitude { get { return longitude; } set { longitude = value; } }
        internal double Radius { get { return radius; } set { radius = value; } }
        internal string Name { get { return name; } set { name = value; } }

    }
}
