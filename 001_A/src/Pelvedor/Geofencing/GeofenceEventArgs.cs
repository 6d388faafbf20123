/*
 * Declares one part of a partial EventArgs subclass, holding private latitude, longitude, radius
 * and name fields.
 */
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using System;
using Android.Gms.Maps.Model;

namespace Pelvedor.Geofencing
{
    partial class GeofenceEventArgs : EventArgs
    {
        private double _latitude;
        private double _longitude;
        private double _radius;
        private string _name;



    }
}
