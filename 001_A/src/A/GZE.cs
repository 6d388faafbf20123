/*
 * Declares a location service contract: an availability flag with its change event, the current
 * location, location-change events, and enter and leave events for regions. It also offers
 * distance and region-membership checks and navigation to coordinates. Region monitoring starts
 * from coordinates, a radius and a name, and stops by that name alone, so the name identifies the
 * region. ConnectAsync and GetLocationAsync are asynchronous, while Pause and Resume are plain
 * calls.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Location;

namespace A {
	internal interface GZE {
	bool LocationServiceIsAvailable {
	get;
	}Pelvedor.Services.Location MyLocation {
	get;
	}event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;event EventHandler LocationServicesAvailabilityChanged;event EventHandler<LocationEventArgs> LocationChanged;double DistanceToLocation(double latitude,double longitude);bool IsInRegion(double latitude,double longitude,double regionLatitude,double regionLongitude,double radius);bool NavigateToLocation(double latitude,double longitude);void StartMonitoringForRegion(double latitude,double longitude,double radius,string regionName);void StopMonitoringForRegion(string regionName);Task<bool> ConnectAsync();void Pause();void Resume();Task<Pelvedor.Services.Location> GetLocationAsync();
	}
}
