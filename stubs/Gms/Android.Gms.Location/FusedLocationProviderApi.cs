// Stand-in for Google Play services' fused location provider (Android.Gms.Location.IFusedLocationProviderApi):
// the device's location. The stand-in device has no location until one is set through mock mode, as a test would
// on a device (SetMockMode, then SetMockLocation); a set location becomes the last location and goes to every
// listener that asked for updates through a client still connected (disconnecting ends them). Calls need a connected client that added LocationServices.Api.
using System;
using System.Collections.Generic;
using Android.Gms.Common;
using Android.Gms.Common.Apis;

namespace Android.Gms.Location
{
	public sealed partial class FusedLocationProviderApi : Java.Lang.Object
	{
		static readonly object gate = new object();
		static readonly List<(GoogleApiClient client, ILocationListener listener)> listeners = new List<(GoogleApiClient, ILocationListener)>();
		static bool mockMode;

		internal FusedLocationProviderApi()
		{
		}

		internal static global::Android.Locations.Location DeviceLocation { get; private set; }

		static void Check(GoogleApiClient client)
		{
			if (client == null)
				throw new ArgumentNullException(nameof(client));
			if (!client.Has(LocationServices.Api))
				throw new ArgumentException("GoogleApiClient parameter is required to have LocationServices.API", nameof(client));
			if (!client.IsConnected)
				throw new InvalidOperationException("GoogleApiClient is not connected yet.");
		}

		public global::Android.Locations.Location GetLastLocation(GoogleApiClient client)
		{
			Check(client);
			return DeviceLocation;
		}

		public PendingResult RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
		{
			Check(client);
			if (request == null || listener == null)
				throw new ArgumentNullException(request == null ? nameof(request) : nameof(listener));
			lock (gate) {
				if (!listeners.Contains((client, listener)))
					listeners.Add((client, listener));
			}
			return new PendingResult(ConnectionResult.Success);
		}


		public PendingResult SetMockMode(GoogleApiClient client, bool isMockMode)
		{
			Check(client);
			mockMode = isMockMode;
			return new PendingResult(ConnectionResult.Success);
		}

		public PendingResult SetMockLocation(GoogleApiClient client, global::Android.Locations.Location mockLocation)
		{
			Check(client);
			if (!mockMode)
				throw new InvalidOperationException("mock mode is off: call SetMockMode(client, true) first");
			var targets = new List<ILocationListener>();
			lock (gate) {
				DeviceLocation = mockLocation;
				listeners.RemoveAll(l => !l.client.IsConnected);
				foreach (var l in listeners)
					targets.Add(l.listener);
			}
			foreach (var listener in targets)
				listener.OnLocationChanged(mockLocation);
			return new PendingResult(ConnectionResult.Success);
		}
	}
}
