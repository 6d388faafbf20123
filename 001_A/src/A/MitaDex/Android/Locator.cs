/*
 * Keeps the device position for the app using the Google Play Services fused location API. The
 * constructor seeds Location from a saved "lat|lng" preference and then starts a GoogleApiClient
 * connection. OnConnected subscribes this object for updates, and each fix goes through
 * SetCurrentLocation, which writes Location under mSyncLocation and copies it to App.Latitude and
 * App.Longitude. StopGpsClient saves the last non-zero position back under KeyLocationLatitude
 * before disconnecting, so the next construction starts from it.
 */
using System;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using Pelvedor;
using Android.Graphics;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;
using Valvonix.Signature.Droid;
using Android.Util;
using Java.Lang;
using Valvonix.Signature;
using Android.App;
using Application = Android.App.Application;
using Object = Java.Lang.Object;
using Pelvedor.IoC;

namespace A.MitaDex.Android
{
	/// <summary>
	/// This single ILocator is itself the connection callback, failure listener and location
	/// listener passed to the client builder and the update request.
	/// </summary>
	[RegisterService(typeof(ILocator), RegistrationType.Singleton, null)]
	internal sealed class Locator:
		Object, 
		ILocator,
		GoogleApiClient.IConnectionCallbacks,
		GoogleApiClient.IOnConnectionFailedListener,
		ILocationListener
	{
		/// <summary>
		/// Lock taken by SetCurrentLocation and IsGooglePlayToolAvailable.
		/// </summary>
		object mSyncLocation;
		GoogleApiClient mLocationClient;
		Locator mLocator;
		/// <summary>
		/// Radius holds the fix accuracy, or -1 when the fix has none; it stays 0 until a real fix
		/// arrives.
		/// </summary>
		GeoCoordinates Location;

		public Locator()
		{
			if (mLocator != null)
			{
				mLocator.Dispose();
				mLocator = null;
			}

			mLocator = this;

			mSyncLocation = new object();

			Location = new GeoCoordinates();
			Location.Latitude = 0D;
			Location.Longitude = 0D;
			Location.Radius = 0D;
			// For example, "48.85|2.35" gives latitude 48.85 and longitude 2.35. With nothing
			// stored, the empty string splits into one part and the 0,0 seed stays.
			string[] loc = (BetterPrefs.Get(Signature.Defines.KeyLocationLatitude,
				                       Signature.Defines.KeyLocationLongitude) ?? string.Empty).Split('|');	  
			if (loc.Length > 1)
			{
				double val;
				// A part that fails to parse gives 0 through TryParse, so that coordinate stays 0.
				bool isDoubleLat = double.TryParse(loc[0], out val);
				Location.Latitude = val;

				bool isDoubleLng = double.TryParse(loc[1], out val);
				Location.Longitude = val;				               
			}
			// The connection only starts here; positions arrive later through OnConnected and
			// OnLocationChanged.
			StartGpsClient();

		}
		#region ILocator Members

		public event EventHandler<GeoLocator.GeoEventArgs> OnGeoLocationChanged;
		public event EventHandler<GeoLocator.GeoEventArgs> OnRegionChanged;
		public event EventHandler OnLocationError;
		public event EventHandler<LocationEventArgs> OnLocationAvailabilityChanged;

		public bool IsGooglePlayToolAvailable
		{
			get
			{
				bool ret = false;
				lock (mSyncLocation)
				{
					ret = ConnectionResult.Success == GooglePlayServicesUtil.IsGooglePlayServicesAvailable(Application.Context);
				}
				return ret;
			}
		}

		public GeoCoordinates CurrentLocation
		{
			get
			{
				// When connected, the last fused fix refreshes Location first. Otherwise the saved
				// or seeded value is returned.
				if (IsLocationClientConnected)
				{
					var lastLocation = LocationServices.FusedLocationApi.GetLastLocation(mLocationClient);
					SetCurrentLocation(lastLocation);
				}
				return Location;
			}
		}
		/// <summary>
		/// Set last location
		/// </summary>
		/// <param name="location"></param>
		void SetCurrentLocation(global::Android.Locations.Location location)
		{
			// A null fix is ignored, so a missing last location keeps the previous value.
			if (null == location)
				return;
			lock (mSyncLocation)
			{
				Location.Latitude = location.Latitude;
				Location.Longitude = location.Longitude;
				Location.Radius = location.HasAccuracy ? location.Accuracy : - 1D;
			}
			// App.Latitude and App.Longitude are written outside the lock.
			App.Latitude = location.Latitude;
			App.Longitude = location.Longitude;
		}
		public bool IsHere(double latitude, double longitude, double LSLatitude, double LSLongitude, double radius)
		{
			return false;
		}

		public bool OpenNativeMap(double latitude, double longitude)
		{
			Intent intent = RedirectIntents.LocationIntent(latitude.ToString(), longitude.ToString());
			if (intent != null)
			{
				((Context)ActivityTracker.Current.Activity).StartActivity(intent);
				return true;
			}
			this.LogDebug("Cannot locate on map, intent was empty {0} {1}", latitude, longitude);
			return false;
		}


		public void StartNavigation(double latitude, double longitude, double zoomLevel, string address)
		{
		}

		public void LocateAddress(string address)
		{
		}

		public double DistanceTo(double latitude, double longitude)
		{
			// Returns NaN when Play Services are missing, the client is not connected or there is
			// no last fix. Otherwise it returns metres from Android's Location.DistanceTo,
			// measured from the live last fix rather than the cached Location.
			if (!IsGooglePlayToolAvailable || !IsLocationClientConnected)
				return double.NaN;
			var lastLocation = LocationServices.FusedLocationApi.GetLastLocation(mLocationClient);
			if (null == lastLocation)
				return double.NaN;
			var target = new global::Android.Locations.Location("target");
			target.Latitude = latitude;
			target.Longitude = longitude;
			return lastLocation.DistanceTo(target);
		}

		#endregion

		bool IsLocationClientConnected
		{
			get { bool ret = false;
				{
					// A client that was never built counts as not connected.
					ret = (null == mLocationClient ? false : mLocationClient.IsConnected);
				}
				return ret;
			}
		}

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Stopping a connected client also saves the position through StopGpsClient.
					if (IsLocationClientConnected)
					{
						StopGpsClient();
					}
					
					Functions.RemoveAll(OnGeoLocationChanged);
					Functions.RemoveAll(OnRegionChanged);
					Functions.RemoveAll(OnLocationError);
					Functions.RemoveAll(OnLocationAvailabilityChanged);

					// The event fields are cleared so this object no longer refers to subscribers.
					// Errors here are logged, and base.Dispose still runs.
					OnGeoLocationChanged = null;
					OnRegionChanged = null;
					OnLocationError = null;
					OnLocationAvailabilityChanged = null;
				}	
				catch (System.Exception e)
				{
					this.LogError(e);
				}

			}
			base.Dispose (disposing);
		}
		#endregion

		#region retvoid StartGpsClient()
		public void StartGpsClient()
		{
			if (!IsGooglePlayToolAvailable)
			{
				this.LogInfo("Play Services Tools are not available");
				return;
			}

			// Nothing new is built while a client is connected or connecting, which keeps one live
			// client. A client in any other state is replaced.
			if (IsLocationClientConnected)
				return;
			if (null != mLocationClient)
			{
				if (mLocationClient.IsConnecting)
					return;
			}
			mLocationClient = new GoogleApiClient.Builder(Application.Context)
				.AddApi (LocationServices.Api)
				.AddConnectionCallbacks (this)
				.AddOnConnectionFailedListener (this)
				.Build ();
			mLocationClient.Connect ();
		}
		#endregion
		#region retvoid StopGpsClient()
		public void StopGpsClient()
		{
			if (null == mLocationClient)
				return;

			if (null != Location)
			{
				// 0,0 is the unset seed, so it is never written back. A position of 0 and 2.35 is
				// still saved, because only both coordinates being zero is skipped.
				if (0D != Location.Latitude || 0D != Location.Longitude)
					BetterPrefs.Set (Signature.Defines.KeyLocationLatitude, string.Format ("{0}|{1}", Location.Latitude, Location.Longitude));
			}
			mLocationClient.Disconnect ();
			// Clearing the field lets a later StartGpsClient build a fresh client.
			mLocationClient = null;
		}
		#endregion



		#region GoogleApiClient.IConnectionCallbacks Members

		public void OnConnected (Bundle connectionHint)
		{
			this.LogInfo ("OnConnected");
			try
			{
			// High-accuracy fixes every 5000 ms are delivered to OnLocationChanged. If the request
			// throws, only a warning is logged and Location keeps its last value.
			var request = LocationRequest.Create ()
				.SetPriority (LocationRequest.PriorityHighAccuracy)
				.SetInterval (5000L);
			LocationServices.FusedLocationApi.RequestLocationUpdates (mLocationClient, request, this);

			}catch
			{
				this.LogWarning ("LocationService.FusedLocator.RequestLocationUpdates : throws exception");

			}

		}

		public void OnConnectionSuspended (int cause)
		{
			// A suspension is only logged, as is a failure in OnConnectionFailed; no reconnect is
			// attempted here.
			this.LogInfo ("OnConnectionSuspended");

		}

		public void OnConnectionFailed (ConnectionResult result)
		{
			this.LogInfo ("OnConnectionFailed {0}", result);

		}

		#endregion

		#region ILocationListener Implementation
		public void OnLocationChanged (global::Android.Locations.Location location)
		{
			try
			{
				// Each fix first updates Location and then raises OnLocationAvailabilityChanged
				// with the raw fix. An exception from either step is caught and logged as a
				// warning.
				SetCurrentLocation (location);
				Functions.CheckedFire(OnLocationAvailabilityChanged, this, () => new LocationEventArgs(location));

			}
			catch
			{
				this.LogWarning ("LocationService.OnLocationChanged.RequestLocationUpdates : throws exception");

			}
		}

		#endregion
	}
}
