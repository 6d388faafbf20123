/*
 * Declares TST for device location: availability and current location, events for entering and
 * leaving regions and for Android.Gms.Location changes, and distance and in-region checks. It also
 * covers region monitoring by name, async connect and location fetch, and Pause and Resume.
 */
using Android.Gms.Location;
using System;
using System.Threading.Tasks;

namespace A
{
	internal interface TST
	{
		bool LocationServiceIsAvailable {
			get;
		}
		Pelvedor.Services.Location MyLocation {
			get;
		}
		event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;
		event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;
		event EventHandler LocationServicesAvailabilityChanged;
		event EventHandler<Android.Gms.Location.LocationEventArgs> LocationChanged;
		double DistanceToLocation(double latitude, double longitude);
		bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
		bool NavigateToLocation(double latitude, double longitude);
		void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
		/// <summary>
		/// Only regionName is passed here, so callers keep the name they gave
		/// StartMonitoringForRegion.
		/// </summary>
		void StopMonitoringForRegion(string regionName);
		Task<bool> ConnectAsync();
		void Pause();
		void Resume();
		Task<Pelvedor.Services.Location> GetLocationAsync();
	}
}
