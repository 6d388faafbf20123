/*
 * Describes a location service that reports availability, position changes and region entry or
 * exit through events, while distance, region checks and navigation are direct calls and
 * connecting and fetching a location are awaited.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Android.OS;
using Android.App;

namespace Pelvedor
{
	internal interface ILocationService
	{
		event EventHandler LocationServicesAvailabilityChanged;

		event EventHandler<global::Android.Gms.Location.LocationEventArgs> LocationChanged;

		event EventHandler<Services.RegionEventArgs> DidEnterRegion;

		event EventHandler<Services.RegionEventArgs> DidLeaveRegion;

		bool LocationServiceIsAvailable{ get; }

		Services.Location MyLocation{ get; }

		double DistanceToLocation(double latitude, double longitude);

		bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);

		bool NavigateToLocation(double latitude, double longitude);

		void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);

		/// <summary>
		/// Regions are stopped by name alone, so the regionName given when monitoring started is
		/// the key.
		/// </summary>
		void StopMonitoringForRegion(string regionName);

		Task<bool> ConnectAsync();

		void Pause();

		void Resume();

		Task<Services.Location> GetLocationAsync();
	}
}
