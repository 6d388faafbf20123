/*
 * Contract for a location service that reports availability, the current NXN location, and region
 * enter and leave events with EIN arguments, plus distance, region checks and navigation.
 */
using System;
using System.Threading.Tasks;

using Android.Gms.Location;

namespace A
{
    internal interface ILocationService
    {
        bool LocationServiceIsAvailable { get; }
        NXN MyLocation { get; }
        event EventHandler<EIN> DidEnterRegion;
        event EventHandler<EIN> DidLeaveRegion;
        event EventHandler LocationServicesAvailabilityChanged;
        event EventHandler<LocationEventArgs> LocationChanged;
        double DistanceToLocation(double latitude, double longitude);
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
        bool NavigateToLocation(double latitude, double longitude);
        /// <summary>
        /// Regions start from coordinates and a radius but stop by regionName alone, so the name
        /// identifies a monitored region.
        /// </summary>
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
        void StopMonitoringForRegion(string regionName);
        Task<bool> ConnectAsync();
        void Pause();
        void Resume();
        Task<NXN> GetLocationAsync();
    }
}
