/*
 * Contract for a location service that exposes availability, the current
 * Pelvedor.Services.Location, region enter and leave events, distance and region checks, and
 * navigation to coordinates.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Location;

namespace A
{
	internal interface ILocationService
	{
		bool LocationServiceIsAvailable { get; }

		Pelvedor.Services.Location MyLocation { get; }

		event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;

		event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;

		event EventHandler LocationServicesAvailabilityChanged;

		event EventHandler<LocationEventArgs> LocationChanged;

		double DistanceToLocation(double latitude, double longitude);

		bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);

		bool NavigateToLocation(double latitude, double longitude);

		/// <summary>
		/// Monitoring starts from coordinates and a radius but StopMonitoringForRegion takes only
		/// the name, so regionName identifies each monitored region.
		/// </summary>
		void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);

		void StopMonitoringForRegion(string regionName);

		Task<bool> ConnectAsync();

		void Pause();

		void Resume();

		Task<Pelvedor.Services.Location> GetLocationAsync();
	}
}
