/*
 * Carries a geofence's centre coordinates, radius and name as event data; the public constructor
 * chains to the parameterless one, then stores each value through its setter.
 */
using System;
using EventArgs = System.EventArgs;

namespace Pelvedor.Geofencing {
    internal partial class GeofenceEventArgs : EventArgs {
        double latitude;
        double longitude;
        double radius;
        string name;


        /// <summary>
        /// Private, so code outside the class must supply all four values through the public
        /// constructor.
        /// </summary>
        GeofenceEventArgs() {

        }
        public GeofenceEventArgs(double latitude, double longitude, double radius, string name) : this() {
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }

        internal double Latitude {
            get {
                return latitude;
            }
            set {
                latitude = value;
            }
        }

        internal double Longitude {
            get {
                return longitude;
            }
            set {
                longitude = value;
            }
        }

        /// <summary>
        /// Any double is stored unchecked, including negative or NaN values.
        /// </summary>
        internal double Radius {
            get {
                return radius;
            }
            set {
                radius = value;
            }
        }

        /// <summary>
        /// Null is accepted and stored as given.
        /// </summary>
        internal string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
    }
}
