/*
 * Two contracts: ZJU pairs a settable On flag with a ValueChanged event, and ZMJ covers location
 * work, including current position, distance and region checks, named region monitoring with enter
 * and leave events, navigation, connecting, and pausing and resuming.
 */
using Android.Animation;
using Android.Gms.Location;
using System.Threading.Tasks;

namespace A
{
    internal interface ZJU
    {
        bool On { get; set; }
        event System.EventHandler ValueChanged;      
    }

    internal interface ZMJ
    {
        bool LocationServiceIsAvailable { get; }
        Pelvedor.Services.Location MyLocation { get; }

        event System.EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;
        event System.EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;
        event System.EventHandler LocationServicesAvailabilityChanged;
        event System.EventHandler<LocationEventArgs> LocationChanged;

        double DistanceToLocation( double latitude, double longitude );
        bool IsInRegion( double latitude, double longitude, double regionLatitude, double regionLongitude, double radius );
        bool NavigateToLocation( double latitude, double longitude );
        void StartMonitoringForRegion( double latitude, double longitude, double radius, string regionName );
        /// <summary>
        /// Stopping takes only the name, so the regionName given to StartMonitoringForRegion is the
        /// caller's only handle for ending that monitoring.
        /// </summary>
        void StopMonitoringForRegion( string regionName );
        Task<bool> ConnectAsync();
        void Pause();
        void Resume();
        Task<Pelvedor.Services.Location> GetLocationAsync();
    }
}
