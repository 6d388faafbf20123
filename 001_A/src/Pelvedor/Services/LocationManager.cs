/*
 * Tracks the device position through the Google Play services fused location API and serves it as
 * a singleton location service. The constructor seeds the cached location from a stored
 * "latitude|longitude" preference, then Connect builds a GoogleApiClient. Once it connects,
 * OnConnected asks for high-accuracy updates, and each OnLocationChanged runs UpdateLocation and
 * then raises the two location events. The Location getter also pulls the last known fix once its
 * 5-second window has passed. Disconnect writes nonzero coordinates back to the preference before
 * dropping the client, so the next instance starts from them.
 */
using System;
using Android.OS;
using Pelvedor.Services;using System.Threading;
using Pelvedor.IoC;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.Provider;
using Android.Widget;

namespace Pelvedor.Services
{
	[ServiceExport(typeof(ILocationService), RegistrationType.Singleton)]
	internal sealed class LocationManager : Java.Lang.Object, ILocationService, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, global::Android.Gms.Location.ILocationListener
	{
		/// <summary>
		/// Preference key for the stored position, which the constructor reads and Disconnect
		/// writes.
		/// </summary>
		private const string PREF_LOCATION_KEY = "__LOCATION__KEY";
		private const char PREF_LOCATION_SEPERATOR = '|';

		#region fields

		public event EventHandler<GpsStatusEventArgs> OnGpsStatusChanged;
		public event EventHandler<GpsStatusEventArgs> OnGpsStatusChanging;
		public event EventHandler OnUserLocationChanged;
		public event EventHandler<global::Android.Gms.Location.LocationEventArgs> OnUserLocationChanging;
		/// <summary>
		/// Cached position returned by Location; UpdateLocation overwrites its fields under
		/// mUserLocationLockAttr.
		/// </summary>
		private UserLocation mUserLocation = new UserLocation();

		private object mUserLocationLockAttr;

		private GoogleApiClient mApiClient ;
		private LocationManager mInstance;
		/// <summary>
		/// Starts one day in the past, so the first Location read counts as stale and queries the
		/// last known fix if connected.
		/// </summary>
		private DateTime mLocationUpdateTime = DateTime.UtcNow.AddDays(-1);
		#endregion

		#region constructor

		public LocationManager()
		{
			if(mInstance != null){
				mInstance.Dispose();
				mInstance = null;
			}
			mInstance = this ;
			mUserLocationLockAttr = new object();
			mUserLocation.Latitude = 0;
			mUserLocation.Longitude = 0;
			mUserLocation.Radius = 0;
			// A missing preference becomes an empty string, which splits into one part, so aCount
			// is 1 and the position stays at 0,0.
			var tStoreLocation = AppController.Instance ().GetPreferenceValueString (PREF_LOCATION_KEY) ?? string.Empty;
			var tStoreLoc = tStoreLocation.Split (PREF_LOCATION_SEPERATOR);
			var aCount = tStoreLoc.Length ;
			if(aCount >1)		
			{
				double aParse;
				// A stored "52.1|4.3" gives latitude 52.1 and longitude 4.3; a part that fails to
				// parse yields 0.
				double.TryParse(tStoreLoc[0], out aParse);
				mUserLocation.Latitude = aParse;
				double.TryParse(tStoreLoc[1], out aParse);
				mUserLocation.Longitude = aParse;
			}
			// Runs after the lock object is created, because IsAvailable locks on it.
			Connect ();
		}

		#endregion


		#region ILocationService implementation

		/// <summary>
		/// Gets a value indicating whether this instance is location known.
		/// </summary>
		public bool IsAvailable {
			get 
			{
				lock (mUserLocationLockAttr)
				{
				    return ConnectionResult.Success == GooglePlayServicesUtil.IsGooglePlayServicesAvailable(global::Android.App.Application.Context);
				}
			}
		}
		

		public UserLocation Location {
			get {
				// Within 5 seconds of the last update the cached position is returned without
				// asking the client.
				if (mLocationUpdateTime < DateTime.UtcNow)
				{
					if (IsConnected())
					{
						// If GetLastLocation returns null, UpdateLocation ignores it and the
						// cached values stay.
						UpdateLocation(LocationServices.FusedLocationApi.GetLastLocation(mApiClient));
					}
				}
				return mUserLocation;
			}
		}

		private bool IsConnected()
		{
			return mApiClient?.IsConnected ?? false;
		}
		/// <summary>
		/// Start GPS
		/// </summary>
		public void Connect()
		{
			// Returns early when Play services is unavailable or the client is connected or still
			// connecting; only then is a new client built, with this instance as its callback and
			// failure listener.
			if (!IsAvailable)
			{
				this.LDEBUG ("No google play installed");
				return;
			}

			// Stop if we have already a location manager.
			if(IsConnected())
			{
				return;
			}

            // Connecting or connected
            if(mApiClient?.IsConnecting  ?? false)
            {
                return;
            }
            mApiClient = new GoogleApiClient.Builder(global::Android.App.Application.Context).AddApi(LocationServices.Api).AddConnectionCallbacks(this).AddOnConnectionFailedListener(this).Build();
			mApiClient.Connect();
		}

		/// <summary>
		/// Disconnect GPS
		/// </summary>
		public void Disconnect()
		{
			if(mApiClient == null)
			{
                return;
            }

		    if (mUserLocation != null)
		    {
		        // A position of exactly 0,0 counts as unknown and is not saved, so an older stored
		        // value is kept.
		        if (0 != mUserLocation.Latitude || 0 != mUserLocation.Longitude)
		        {
		            AppController.Instance().SetPreferenceValue(PREF_LOCATION_KEY, $"{mUserLocation.Latitude}{PREF_LOCATION_SEPERATOR}{mUserLocation.Longitude}");
		        }
		    }

            mApiClient.Disconnect();
			// Clearing the client makes IsConnected false, so the next Connect builds a fresh one.
			mApiClient = null;
        }

		private void UpdateLocation(global::Android.Locations.Location Location)
		{
			if (Location == null)
			{
				return;
			}
            // Opens the 5-second window that the Location getter uses to skip queries.
            mLocationUpdateTime = DateTime.UtcNow.AddSeconds(5);

            lock (mUserLocationLockAttr)
            {
                mUserLocation.Latitude = Location.Latitude;
                mUserLocation.Longitude = Location.Longitude;
                // Radius is -1 when the fix has no accuracy, unlike the 0 set in the constructor.
                mUserLocation.Radius = Location.HasAccuracy ? Location.Accuracy : -1;
            }

		    // The coordinates are also copied to ApplicationData, outside the lock.
		    ApplicationData.Latitude = Location.Latitude;
            ApplicationData.Longitude = Location.Longitude;
        }

		/// <summary>
		/// Monitoring a location is not supported; always returns false.
		/// </summary>
		/// <returns><c>false</c></returns>
		public bool MonitorLocation (double latitude, double longitude, double altitude, double radius, double Radius)
		{
			return false;
		}

		public bool NavigateTo(double latitude, double longitude)
		{
			// Coordinates are passed as strings; a null intent logs a warning and returns false.
			var intent = Extensions.IntentExtensions.Navigate (latitude.ToString (), longitude.ToString ());
			if (intent != null) {
                ActivityContext.Global.Activity.StartActivity(intent);
				return true;
			}
			
			this.LWARN("Could not start navigation to:{0}:{1}",latitude, longitude);
			return false;
		}

		public void AddMarkerInformation(double lat, double lon, double radius, string data)
		{
		}

		public void OpenLocation(string location)
		{
		}

		/// <summary>
		/// Determines the distance.
		/// </summary>
		/// <returns>The distance.</returns>
		/// <param name="lat">Lat.</param>
		/// <param name="lon">Lon.</param>
		public double DetermineDistance (double lat, double lon)
		{
			// Gives NaN when the client is not connected, so the stored fallback position is not
			// used for distances.
			if(!IsAvailable || !IsConnected())
			{
				return double.NaN;
			}
			var aLocation = Location;
			if (aLocation == null)
			{
				return double.NaN;
			}

			// Location pin
			var lp = new global::Android.Locations.Location("point A");
			lp.Latitude = lat;
			lp.Longitude = lon;
			
			var tCurrentLocationReference = new global::Android.Locations.Location("point B");
			tCurrentLocationReference.Latitude = aLocation.Latitude;
			tCurrentLocationReference.Longitude = aLocation.Longitude;
			
			// Android measures the distance in meters as a float, which is widened to double.
			return tCurrentLocationReference.DistanceTo(lp);

		}

		#endregion


		/// <summary>
		/// Disconnecting first also saves the position; handler release errors are logged so
		/// base.Dispose still runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try{
				if(IsConnected())
				    Disconnect();
				OnGpsStatusChanged = UXEventHelper.Release<GpsStatusEventArgs>(OnGpsStatusChanged);
				OnGpsStatusChanging = UXEventHelper.Release<GpsStatusEventArgs>(OnGpsStatusChanging);
				OnUserLocationChanged = UXEventHelper.Release(OnUserLocationChanged);
				OnUserLocationChanging = UXEventHelper.Release<global::Android.Gms.Location.LocationEventArgs>(OnUserLocationChanging);
				OnGpsStatusChanged = null;
				OnGpsStatusChanging = null;
				OnUserLocationChanged = null;
				OnUserLocationChanging = null;
					
				}catch(Exception E){
					this.LERROR(E);
				}
			}

			base.Dispose(disposing);
		}


        public void OnConnected(global::Android.OS.Bundle connectionHint)
        {
            this.LDEBUG("OnConnected");
            try{
                // A failed request is only logged, so the client stays connected without updates.
                LocationRequest mLocationRequest = LocationRequest.Create()
                  .SetPriority(LocationRequest.PriorityHighAccuracy)
                  .SetInterval(5*1000); //Update location every five seconds
                var aResult = LocationServices.FusedLocationApi.RequestLocationUpdates(mApiClient, mLocationRequest, this);
            }
            catch
            {
                this.LERROR("Could not request location updates");
            }
        }

        public void OnConnectionSuspended(int cause)
        {
            this.LDEBUG("OnConnectionSuspended");
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            this.LDEBUG("OnConnectionFailed", result);
        }

        public void OnLocationChanged(global::Android.Locations.Location location)
        {
            try
            {
                UpdateLocation(location);
                // Changing subscribers get the raw Android location, then Changed subscribers get
                // empty args; an exception in either is logged and not rethrown.
                OnUserLocationChanging.Call(this, () => new global::Android.Gms.Location.LocationEventArgs(location));
                OnUserLocationChanged?.Invoke(this, EventArgs.Empty);
            }
            catch{
                this.LERROR("Could not handle location change");
            }
        }
    };
}
