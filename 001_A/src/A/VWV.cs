/*
 * Describes a location service that reports whether it is available and where the device is. It
 * raises events when a region is entered or left, when availability changes and when the location
 * changes. It also offers distance and region checks, navigation and named region monitoring.
 */
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using System;
using System.Threading.Tasks;

namespace A {
	internal interface VWV {
		bool LocationServiceIsAvailable {
			get;
		}

		Pelvedor.Services.Location MyLocation {
			get;
		}
		event EventHandler<Pelvedor.Services.RegionEventArgs> DidEnterRegion;
		event EventHandler<Pelvedor.Services.RegionEventArgs> DidLeaveRegion;
		event EventHandler LocationServicesAvailabilityChanged;
		event EventHandler<LocationEventArgs> LocationChanged;
		double DistanceToLocation(double latitude, double longitude);
		/// <summary>
		/// The point being tested comes first, followed by the region's centre and its radius.
		/// </summary>
		bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);
		bool NavigateToLocation(double latitude, double longitude);
		/// <summary>
		/// Stopping takes only the region name, so the name passed here identifies the region
		/// later.
		/// </summary>
		void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);
		void StopMonitoringForRegion(string regionName);

		/// <summary>
		/// Connect to location services lazily.
		/// </summary>
		Task<bool> ConnectAsync();

		/// <summary>
		/// Stops location updates.
		/// </summary>
		void Pause();
		/// <summary>
		/// Resumes location updates.
		/// </summary>
		void Resume();
		/// <summary>
		/// Unlike the MyLocation property, this returns the location asynchronously through a task.
		/// </summary>
		Task<Pelvedor.Services.Location> GetLocationAsync();
	}
}
