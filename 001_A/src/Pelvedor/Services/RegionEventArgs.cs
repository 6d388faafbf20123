/*
 * Carries event data for a named region given by latitude, longitude and radius, all four supplied
 * by the public constructor.
 */
using System;

namespace Pelvedor.Services
{
    class RegionEventArgs : EventArgs
    {
        internal double Latitude { get; set; }
        internal double Longitude { get; set; }
        internal double Radius { get; set; }
        internal string Name { get; set; }

        /// <summary>
        /// Being private, this constructor makes outside code use the four-argument constructor.
        /// </summary>
        RegionEventArgs()
        { }

        public RegionEventArgs(double latitude, double longitude, double radius, string name) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }
    }
}
