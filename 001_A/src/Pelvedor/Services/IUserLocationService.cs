using System;
using System.Threading.Tasks;
using Android.Gms.Location;

namespace Pelvedor.Services
{
    /// <summary>
    /// Regions are started and stopped by regionName alone, so the name is the only handle, and two
    /// regions started under one name cannot be stopped separately. DistanceToLocation returns
    /// meters. LocationChanged is documented as raised only in the foreground, while the region
    /// events and GetLocationAsync carry no such limit in this contract. MyLocation is read
    /// synchronously, whereas GetLocationAsync returns a Task.
    /// </summary>
    internal interface IUserLocationService
    {
        /********************************
        * Properties
        ********************************/

        /// <summary>
        /// Gets a value indicating whether the location 
        /// service is enabled.
        /// </summary>
        /// <value>
        /// true if the location service is enabled; otherwise, false.
        /// </value>
        bool LocationServiceIsAvailable{ get; }

        /// <summary>
        /// Occurs when the user entered a region.
        /// </summary>
        event EventHandler<RegionEventArgs> DidEnterRegion;

        /// <summary>
        /// Occurs when the user leaves a region.
        /// </summary>
        event EventHandler<RegionEventArgs> DidLeaveRegion;

        /// <summary>
        /// Occured when the location service availability changed.
        /// </summary>
        event EventHandler LocationServicesAvailabilityChanged;

        /// <summary>
        /// Gets called (if app is capable of) every time the users location 
        /// changed. Only raised if app is in foreground.
        /// </summary>
        event EventHandler<LocationEventArgs> LocationChanged;

        /// <summary>
        /// Gets the current location of the device.
        /// </summary>
        /// <value>
        /// The location of the device.
        /// </value>
        Location MyLocation{ get; }

        /********************************
        * Methods
        ********************************/

        /// <summary>
        /// Calculates the distance to the specified location.
        /// </summary>
        /// <param name="latitude">The target latitude.</param>
        /// <param name="longitude">The target longitude.</param>
        /// <returns>The distance in meter.</returns>
        double DistanceToLocation(double latitude, double longitude);

        /// <summary>
        /// Determines that specified point lies within a given region.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="regionLatitude">The region latitude.</param>
        /// <param name="regionLongitude">The region longitude.</param>
        /// <param name="radius">The radius.</param>
        /// <returns>True = The specified point lies within a circle. False = The specified point outside a circle.</returns>
        /// <see cref="http://en.wikipedia.org/wiki/Point_in_circle"/>
        /// <see cref="http://ozmap.github.io/leaflet-geometryutil/"/>
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);

        /// <summary>
        /// Navigates to location using the maps app
        /// </summary>
        /// <param name="latitude">Latitude</param>
        /// <param name="longitude">Longitude</param>
        /// <returns>True if sucessful or false</returns>
        bool NavigateToLocation(double latitude, double longitude);

        /// <summary>
        /// Registers a single region.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="regionName">Name of the region.</param>
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);

        /// <summary>
        /// Stops monitoring for a specific region.
        /// </summary>
        /// <param name="regionName">Name of the region.</param>
        void StopMonitoringForRegion(string regionName);

        /// <summary>
        /// Connects the location service 
        /// </summary>
        Task<bool> ConnectAsync();

        /// <summary>
        /// Pause watching the location changes.
        /// </summary>
        void Pause();

        /// <summary>
        /// Resume watching the location changes.
        /// </summary>
        void Resume();

        /// <summary>
        /// Gets the location.
        /// </summary>
        Task<Location> GetLocationAsync();
    }
}
