using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Pelvedor.IoC;

namespace Pelvedor.Services
{
	/// <summary>
	/// The user's location from the fused location provider: it connects when made, and gets a fix every five
	/// seconds while connected. The
	/// regions that are monitored are checked on each new fix: entering or leaving one raises DidEnterRegion or
	/// DidLeaveRegion with that region. Distances are in meters.
	/// </summary>
	[IoC.ServiceRegistration(typeof(IUserLocationService), RegistrationType.Singleton)]
	sealed class UserLocationService : Java.Lang.Object, IUserLocationService, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, ILocationListener
	{
		readonly object gate = new object();
		readonly Dictionary<string, RegionEventArgs> regions = new Dictionary<string, RegionEventArgs>();
		readonly HashSet<string> inside = new HashSet<string>();
		TaskCompletionSource<bool> connecting;
		GoogleApiClient client;
		Location myLocation;

		public UserLocationService()
		{
			ConnectAsync();
		}

		public event EventHandler<RegionEventArgs> DidEnterRegion;
		public event EventHandler<RegionEventArgs> DidLeaveRegion;
		public event EventHandler LocationServicesAvailabilityChanged;
		public event EventHandler<LocationEventArgs> LocationChanged;

		public bool LocationServiceIsAvailable
		{
			get { return ConnectionResult.Success == GooglePlayServicesUtil.IsGooglePlayServicesAvailable(global::Android.App.Application.Context); }
		}

		/// <summary>The last fix, or null while there is none.</summary>
		public Location MyLocation
		{
			get
			{
				if (client != null && client.IsConnected)
					Update(LocationServices.FusedLocationApi.GetLastLocation(client));
				return myLocation;
			}
		}

		public double DistanceToLocation(double latitude, double longitude)
		{
			var me = MyLocation;
			return me == null ? double.NaN : Distance(me.Latitude, me.Longitude, latitude, longitude);
		}

		public bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius)
		{
			return Distance(latitude, longitude, regionLatitude, regionLongitude) <= radius;
		}

		public bool NavigateToLocation(double latitude, double longitude)
		{
			var uri = global::Android.Net.Uri.Parse(string.Format(CultureInfo.InvariantCulture, "google.navigation:q={0},{1}", latitude, longitude));
			var activity = Runtime.ApplicationInstance.CurrentActivity;
			if (activity == null)
				return false;
			activity.StartActivity(new Intent(Intent.ActionView, uri));
			return true;
		}

		public void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName)
		{
			lock (gate)
			{
				regions[regionName] = new RegionEventArgs(latitude, longitude, radius, regionName);
				inside.Remove(regionName);
			}
			ConnectAsync();
		}

		public void StopMonitoringForRegion(string regionName)
		{
			lock (gate)
			{
				regions.Remove(regionName);
				inside.Remove(regionName);
			}
		}

		public Task<bool> ConnectAsync()
		{
			lock (gate)
			{
				if (client != null && client.IsConnected)
					return Task.FromResult(true);
				if (connecting != null)
					return connecting.Task;
				if (!LocationServiceIsAvailable)
					return Task.FromResult(false);
				connecting = new TaskCompletionSource<bool>();
				client = new GoogleApiClient.Builder(global::Android.App.Application.Context).AddApi(LocationServices.Api).AddConnectionCallbacks(this).AddOnConnectionFailedListener(this).Build();
			}
			var task = connecting.Task;
			client.Connect();
			return task;
		}

		/// <summary>Stops the updates while the app is in the background.</summary>
		public void Pause()
		{
			client?.Disconnect();
			client = null;
		}

		public void Resume()
		{
			ConnectAsync();
		}

		public async Task<Location> GetLocationAsync()
		{
			await ConnectAsync();
			return MyLocation ?? new Location();
		}

		public void OnConnected(global::Android.OS.Bundle connectionHint)
		{
			var request = LocationRequest.Create().SetPriority(LocationRequest.PriorityHighAccuracy).SetInterval(5 * 1000);
			LocationServices.FusedLocationApi.RequestLocationUpdates(client, request, this);
			Done(true);
			LocationServicesAvailabilityChanged?.Invoke(this, EventArgs.Empty);
		}

		public void OnConnectionSuspended(int cause)
		{
			LocationServicesAvailabilityChanged?.Invoke(this, EventArgs.Empty);
		}

		public void OnConnectionFailed(ConnectionResult result)
		{
			lock (gate)
				client = null;
			Done(false);
		}

		public void OnLocationChanged(global::Android.Locations.Location location)
		{
			if (!Update(location))
				return;
			LocationChanged?.Invoke(this, new LocationEventArgs(location));

			List<RegionEventArgs> entered = new List<RegionEventArgs>(), left = new List<RegionEventArgs>();
			lock (gate)
			{
				foreach (var region in regions.Values)
				{
					bool isIn = IsInRegion(location.Latitude, location.Longitude, region.Latitude, region.Longitude, region.Radius);
					if (isIn && inside.Add(region.Name))
						entered.Add(region);
					else if (!isIn && inside.Remove(region.Name))
						left.Add(region);
				}
			}
			entered.ForEach(region => DidEnterRegion?.Invoke(this, region));
			left.ForEach(region => DidLeaveRegion?.Invoke(this, region));
		}

		void Done(bool connected)
		{
			TaskCompletionSource<bool> done;
			lock (gate)
			{
				done = connecting;
				connecting = null;
			}
			done?.TrySetResult(connected);
		}

		bool Update(global::Android.Locations.Location location)
		{
			if (location == null)
				return false;
			myLocation = new Location { Latitude = location.Latitude, Longitude = location.Longitude, Radius = location.HasAccuracy ? location.Accuracy : -1 };
			return true;
		}

		static double Distance(double latitude, double longitude, double toLatitude, double toLongitude)
		{
			var from = new global::Android.Locations.Location("me") { Latitude = latitude, Longitude = longitude };
			return from.DistanceTo(new global::Android.Locations.Location("to") { Latitude = toLatitude, Longitude = toLongitude });
		}
	}
}
