/*
 * Describes a location service built on the Android location APIs: availability and current
 * position, events for region entry, region exit and movement, distance and region checks,
 * navigation, monitoring of named regions, and asynchronous connect and lookup.
 */
namespace A
{
    using System;
    using System.Threading.Tasks;
    using Android.Gms.Location;
    interface ILocationService
    {
        bool LocationServiceIsAvailable { get; }
        NOJ MyLocation { get; }
        event EventHandler<NVJ> DidEnterRegion;
        event EventHandler<NVJ> DidLeaveRegion;
        event EventHandler LocationServicesAvailabilityChanged;
        event EventHandler<LocationEventArgs> LocationChanged;
        double DistanceToLocation(double latitude, double longitude);
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
        bool NavigateToLocation(double latitude, double longitude);
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
        /// <summary>
        /// Regions are identified by the name passed when monitoring started.
        /// </summary>
        void StopMonitoringForRegion(string regionName);
        Task<bool> ConnectAsync();
        void Pause();
        void Resume();
        Task<NOJ> GetLocationAsync();
    }
}
