/*
 * Shows a map centred on a location taken from the widget's arguments and places a single titled
 * marker there. OnCreateView places a map fragment tagged "map", and SetUpMapIfNeeded, called from
 * ActivityDidWire and OnResume, requests the map asynchronously and configures it once it is
 * ready. While the widget is shown, an action bar button opens directions, either to a named
 * address or to the centre coordinates.
 */
using System;
using MitaDex;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using Pelvedor.Helpers;
using Pelvedor.Utilities;

namespace Pelvedor
{
	class MapviewActivity : WidgetBase
	{
		/// <summary>
		/// Stays true between GetMapAsync and its ready callback, so that ActivityDidWire and
		/// OnResume do not start a second request.
		/// </summary>
		bool _gettingMap = false;

		#region Constructors

		public MapviewActivity() : base(Resource.Layout.SingleViewPage, Resource.Id.mainFrame)
		{
		}
		#endregion

		internal override bool IsSharingEnabled
		{
			get { return false; }
		}
		double lat;
		double lng;
		string title;

		public MapviewActivity(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
		{ }

		public override View OnCreateView (global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.MapFragment, container, false);

			GoogleMapOptions options = new GoogleMapOptions ()
				.InvokeScrollGesturesEnabled (true)
				.InvokeZoomControlsEnabled (true)
				.InvokeZoomGesturesEnabled (true)
				.InvokeMapType (GoogleMap.MapTypeNormal);


			// Reuses an existing fragment. The "map" tag is what SetUpMapIfNeeded searches by when
			// the field is null.
			if (null == mapFragment) {
				mapFragment = Com.Androidmapsextensions.SupportMapFragment.NewInstance(options);
			}

			mapFragment.DisplayAt(this,Resource.Id.map,-1,-1,false,"map");	

			return view;
		}



		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			this.title = this.ApplicationItem.GetArgument("title", string.Empty);
			// Picks the centre in order: a "position" argument, then latitude and longitude when
			// both are given, otherwise 0,0. So centerLocation is never null after this step.
			if(this.ApplicationItem.Arguments.ContainsKey("position"))
			{
				this.centerLocation = this.ApplicationItem.GetArgument ("position", new LatLng(0, 0));
			}
			else if(this.ApplicationItem.Arguments.ContainsKey("latitude") && this.ApplicationItem.Arguments.ContainsKey("longitude"))
			{
				// These locals hide the lat and lng fields, which keep their default values.
				var lat = this.ApplicationItem.GetArgument ("latitude", 0.0);
				var lng = this.ApplicationItem.GetArgument ("longitude", 0.0);

				this.centerLocation = new LatLng (lat, lng);
			}
			else 
			{
				this.centerLocation = new LatLng(0, 0);
			}

			// Reads the zoom level as text with "-1" as its default. Only a null result from
			// DBDoubleNull falls back to 15.
			zoomlevel = (float)((this.ApplicationItem.GetArgument ("zoomlevel", "-1").DBDoubleNull()) ?? 15.0);
			this.SetUpMapIfNeeded();
		}

		public override void OnResume()
		{
			base.OnResume ();
			this.SetUpMapIfNeeded();
		}

		GoogleMap googleMap;
		LatLng centerLocation;
		float zoomlevel;
		global::Android.Gms.Maps.SupportMapFragment mapFragment;

		/// <summary>
		/// Adds a fresh directions action on every show, and the field keeps the latest one so that
		/// OnHide can remove it.
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();

			if(this.centerLocation != null)
			{
				// Link route to action bar
				OpenRouteButton = new DelegateAction(() =>
					{
						this.OpenRoute();
					}, Resource.Drawable.ic_action_navigation_directions);
				AMActionBar.AddAction(OpenRouteButton);
			}
		}

		public override void OnHide()
		{
			base.OnHide();
			if(OpenRouteButton != null)
				AMActionBar.RemoveAction(OpenRouteButton);
		}

		DelegateAction OpenRouteButton;	

		/// <summary>
		/// Does nothing when a map is already held or a request is pending. Otherwise it gets the
		/// fragment back by tag and asks for the map.
		/// </summary>
		void SetUpMapIfNeeded()
		{
			if (this.googleMap != null || this._gettingMap) 
			{
				return;
			}

			if (mapFragment == null)
			{
				mapFragment = ChildFragmentManager.FindFragmentByTag ("map") as Com.Androidmapsextensions.SupportMapFragment;
			}

			var callback = new global::Pelvedor.Helpers.MyOnMapReady();
			callback.MapReady +=  (object sender, EventArgs args) =>
				{
					// The flag is cleared even when the callback delivers no map, so a later
					// OnResume can try again.
					this._gettingMap = false;

					googleMap = callback.Map;

					if(null != googleMap) SetUpMap ();
				};
			this._gettingMap = true;
			mapFragment.GetMapAsync (callback);



		}

		/// <summary>
		/// Turns off rotate and tilt, and shows the user's location only when all location
		/// permissions are granted. It then clears the map, places one marker with the title and
		/// moves the camera to the centre at zoom 15.
		/// </summary>
		void SetUpMap()
		{
			googleMap.UiSettings.RotateGesturesEnabled = false;
			googleMap.UiSettings.TiltGesturesEnabled = false;
			PermissionsManager.CheckPermission(Permissions.Location, (permission) =>
				{
					googleMap.MyLocationEnabled = permission.AllGranted;
				});

			if (centerLocation != null)
			{
				googleMap.Clear();

				var opt = new MarkerOptions();
				opt.SetPosition(centerLocation);
				opt.SetTitle(this.title);
				googleMap.AddMarker(opt);

				googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(centerLocation, 15));
			}
		}

		/// <summary>
		/// A non-empty "adres" argument takes priority over the coordinates. When no installed app
		/// can handle the intent, the ActivityNotFoundException is caught and nothing happens.
		/// </summary>
		void OpenRoute()
		{
			var address = this.ApplicationItem.GetArgument ("adres", string.Empty);
			try
			{
				if(!string.IsNullOrEmpty(address))
				{
					StartActivity(Pelvedor.Helpers.IntentHelper.CreateLocationIntent(address));
				}
				else
				{
					StartActivity(Pelvedor.Helpers.IntentHelper.CreateRouteLocationIntent(this.centerLocation.Latitude.ToString(),this.centerLocation.Longitude.ToString()));
				}
			}
			catch(ActivityNotFoundException)
			{
			}
		}


	}
}
