/*
 * Declares a location service: an availability flag, the current location, and distance and region
 * checks. It can start navigation, and can start or stop region monitoring by name with enter and
 * leave events. It also supports async connect and lookup, and pause and resume.
 */
using Android.Gms.Location;
using Android.Hardware.Display;
using System;
using System.Threading.Tasks;

namespace A
{
    internal interface WVE
    {
        bool LocationServiceIsAvailable
        {
            get;
        }
        Pelvedor.Services.Location MyLocation
        {
            get;
        }
        /// <summary>
        /// Fired for regions registered through StartMonitoringForRegion.
        /// </summary>
        event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;
        event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;
        event EventHandler LocationServicesAvailabilityChanged;
        event EventHandler<LocationEventArgs> LocationChanged;
        double DistanceToLocation(double latitude, double longitude);
        /// <summary>
        /// Takes a point, a region centre and a radius, and returns a bool.
        /// </summary>
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
        bool NavigateToLocation(double latitude, double longitude);
        /// <summary>
        /// regionName is the value StopMonitoringForRegion uses to end that monitoring.
        /// </summary>
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
        void StopMonitoringForRegion(string regionName);
        /// <summary>
        /// ConnectAsync returns a bool result; GetLocationAsync returns a Pelvedor location.
        /// </summary>
        Task<bool> ConnectAsync();
        void Pause();
        void Resume();
        Task<Pelvedor.Services.Location> GetLocationAsync();
    }
}
