/*
 * Location contract covering availability, the current location and region enter and leave events.
 * It also covers distance and in-region checks, navigation, region monitoring by name, connection,
 * pause and resume, and an async location read.
 */
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Pelvedor;
using Java.Util;
using Java.Lang;
using System;
using System.Threading.Tasks;
using Android.Util;
namespace A
{
    internal interface WMW
    {
        bool LocationServiceIsAvailable { get; }
        Pelvedor.Services.Location MyLocation { get; }
        event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;
        event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;
        event System.EventHandler LocationServicesAvailabilityChanged;
        event System.EventHandler<Android.Gms.Location.LocationEventArgs> LocationChanged;
        double DistanceToLocation(double latitude, double longitude);
        /// <summary>
        /// Takes the point and the region centre as separate latitude and longitude doubles plus a
        /// radius, rather than Location objects.
        /// </summary>
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
        bool NavigateToLocation(double latitude, double longitude);
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
        /// <summary>
        /// Takes only the name, so the regionName given to StartMonitoringForRegion is the handle
        /// for stopping it.
        /// </summary>
        void StopMonitoringForRegion(string regionName);
        Task<bool> ConnectAsync();
        void Pause();
        void Resume();
        Task<Pelvedor.Services.Location> GetLocationAsync();
    }
}
