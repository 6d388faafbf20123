/*
 * Shows one location on a Google map with a titled marker, plus an action-bar button that opens
 * either a link or a route to that spot. Once the fragment is wired to its ApplicationItem,
 * ActivityDidWire reads the title, position and zoom from its arguments and asks the map fragment
 * for its map; OnResume asks again. When the map arrives, setUpMap applies the settings, requests
 * the location permission and places the marker and camera. OnShow adds the share action and
 * OnHide removes it.
 */
using System;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Pelvedor;

namespace A
{
	internal sealed class DQL : Pelvedor.WidgetBase
	{
		double latitude;
		double longitude;
		string content;
		Pelvedor.Controls.ActionBar.DelegateAction share;

		GoogleMap map;
		LatLng position;
		float neededZoom;
		Android.Gms.Maps.SupportMapFragment mapfragment;
		bool gettingMap = false;

		public DQL() : base(Resource.Layout.LocationView, Resource.Menu.LocationViewMenu)
		{
		}

		public DQL(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		internal override bool IsSharingEnabled
		{
			get
			{
				return false;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.LocationViewFragment, container, false);

			var mapOptions = new GoogleMapOptions()
				.InvokeScrollGesturesEnabled(true)
				.InvokeZoomControlsEnabled(true)
				.InvokeZoomGesturesEnabled(true)
				.InvokeMapType(GoogleMap.MapTypeNormal)
				;

			// The map fragment is created only once per instance; DisplayAt puts it in the mapView
			// container under the tag "map", which customizeMap uses to find it again when the
			// field is null.
			if (mapfragment == null)
				mapfragment = Com.Androidmapsextensions.SupportMapFragment.NewInstance(mapOptions);
			
			Android.Gms.Maps.SupportMapFragment fm = mapfragment.DisplayAt<Android.Gms.Maps.SupportMapFragment>(this, Resource.Id.mapView, -1, -1, false, "map");

			return root;
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			content = CSL.Q<string>(ApplicationItem, "Title", string.Empty);
			// A "Data" argument wins over separate coordinates. Latitude and Longitude are used
			// only when both keys are present; anything else falls back to 0,0.
			if (ApplicationItem.Arguments.ContainsKey("Data"))
			{
				position = CSL.Q<LatLng>(ApplicationItem, "Data", new LatLng(0, 0));
			}
			else if (ApplicationItem.Arguments.ContainsKey("Latitude") && ApplicationItem.Arguments.ContainsKey("Longitude"))
			{
				double latitude = CSL.Q<double>(ApplicationItem, "Latitude", 0);
				double longitude = CSL.Q<double>(ApplicationItem, "Longitude", 0);
				position = new LatLng(latitude, longitude);
			}
			else
				position = new LatLng(0, 0);

			// The zoom arrives as a string whose default is "15", and a null result from
			// DBDoubleNull also ends at 15. A missing Zoom key therefore gives neededZoom 15f.
			neededZoom = (float)(global::MitaDex.Global.DBDoubleNull(CSL.Q<string>(ApplicationItem, "Zoom", "15")) ?? 15d);

			customizeMap();
		}

		public override void OnResume()
		{
			base.OnResume();

			customizeMap();
		}

		public override void OnShow()
		{
			base.OnShow();

			// add an Action Button Sharing
			if (position != null)
			{
				// A new DelegateAction is kept in share on every show, so OnHide removes the same
				// instance that was added.
				share = new Pelvedor.Controls.ActionBar.DelegateAction(onDoSharing, Resource.Drawable.IconShare);
				var shareButton = AMActionBar.AddAction(share, true, GravityFlags.CenterVertical);
			}
		}

		public override void OnHide()
		{
			base.OnHide();

			// remove the Action Button
			if (share != null)
			{
				var shareButton = AMActionBar.RemoveAction(share);
			}
		}

		void customizeMap()
		{
			// Returns early while a map is held or a request is pending, so the calls from both
			// ActivityDidWire and OnResume start at most one GetMapAsync.
			if (map != null || gettingMap)
				return;
			
			if (mapfragment == null)
				mapfragment = this.ChildFragmentManager.FindFragmentByTag("map") as Com.Androidmapsextensions.SupportMapFragment;

			var callback = new GoogleMapReadyCallback();
			callback.N += (sender, e) =>
			{
				// The pending flag is cleared before the map is checked, so a null map lets the
				// next OnResume try again.
				gettingMap = false;
				this.map = callback.Map;
				if (this.map != null)
					setUpMap();
			};

			gettingMap = true;
			mapfragment.GetMapAsync(callback);
		}

		void setUpMap()
		{
			// default view
			map.UiSettings.RotateGesturesEnabled = false;
			map.UiSettings.TiltGesturesEnabled = false;


			PermissionsManager.CheckPermission(Permissions.Location, OnPermissionGrantedCallback, null);
			
			if (position != null)
			{
				map.Clear();

				var options = new MarkerOptions()
					.SetPosition(position)
					.SetTitle(content);

				Marker myMarker = map.AddMarker(options);

				// The camera jumps without animation to the marker, at the zoom read in
				// ActivityDidWire.
				var locationUpdate = CameraUpdateFactory.NewLatLngZoom(position, neededZoom);
				map.MoveCamera(locationUpdate);
			}
		}

		void doSharing()
		{
			string link = CSL.Q<string>(ApplicationItem, "Link", string.Empty);
			
			// activate share sheet
            try
            {
                // A non-empty "Link" argument is opened as a URL. Otherwise the position's
                // coordinates go to a route intent, and a missing handler activity is ignored.
                if (!string.IsNullOrEmpty(link))
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateURLIntent(link));
                else
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateRouteLocationIntent(position.Latitude.ToString(), position.Longitude.ToString()));
            }
            catch (Android.Content.ActivityNotFoundException)
            {
            }
		}

		void onDoSharing()
		{
			doSharing();
		}

		void OnPermissionGrantedCallback(PermissionsResult result)
		{
			// Register our permission grant to GoogleMap so that it shows the users position.
			map.MyLocationEnabled = result.AllGranted;
		}
    }
}
