/*
 * Hosts a MapView inside a fragment and obtains its GoogleMap asynchronously through MapCallback.
 * Once the map exists, SetupMap places a marker and an optional circle at Location, then fits the
 * camera to a square around it. Camera moves requested before OnMapLoaded are parked in
 * _MakeMapReadyAction and run once loading finishes. A map click turns the SetDetail data into a
 * DetailFragment item and starts it. Lifecycle overrides forward to the MapView, and _Visible
 * keeps resume and pause from being forwarded twice in a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Gcm;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Java.Lang;
using Newtonsoft.Json;

namespace Pelvedor
{
	internal sealed class GoogleMapFragment : BaseFragment, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLoadedCallback
	{
		public Action<MapView> MapLoadedEvent;
		public Action<LatLng> OnMapClicked;
		bool _AddMarkerToCenter = false;
		bool _DetailEnabled = false;
		string _DetailTitle;
		string _DetailSubtitle;
		string _DetailAdress;
		LatLng _DetailLocation;
		Application_item _ApplicationItem;
		bool _isMapLoaded;
		MapView _mapView;
		GoogleMap _googleMap;
		LatLng _Location;
		float _MapZoom;
		bool _Visible;
		SurfaceView _surfaceView;
		CircleOptions _CircleOptions;
		/// <summary>
		/// Holds only the latest deferred camera move, because each MoveCameraTo made before load
		/// overwrites it.
		/// </summary>
		Action _MakeMapReadyAction;
		Application_item _DetailAppItem;
		/// <summary>
		/// True while a GetMapAsync request is pending, so SetupMapView does not issue a second
		/// one.
		/// </summary>
		bool MapReadyCallbackActive;

		public GoogleMapFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public GoogleMapFragment()
		{
			DetailEnabled = true;
			// Clicks go to the built-in detail handler by default, and callers may replace
			// OnMapClicked.
			OnMapClicked = OnMapClickedEvent;
		}

		/// <summary>
		/// Zoom is not a map zoom level: SetupMap uses Zoom * 1000 as a distance in meters, so the
		/// default 15 gives a square reaching 15 km from the center on each side.
		/// </summary>
		public GoogleMapFragment(LatLng Location, float Zoom = 15f, bool AddMarkerToCenter = true) : this()
		{
			_MapZoom = Zoom;
			this._Location = Location;
			this.AddMarkerToCenter = AddMarkerToCenter;
		}

		public MapView MapView
		{
			get
			{
				return _mapView;
			}
		}

		public GoogleMap GoogleMap
		{
			get
			{
				return _googleMap;
			}
		}

		public LatLng Location
		{
			get
			{
				return this._Location;
			}
			set
			{
				this._Location = value;
				// Assigning Location redraws right away if the map already exists; otherwise
				// SetupMap returns and the redraw waits for OnResume or state restore.
				SetupMap();
			}
		}

		public float Zoom
		{
			get
			{
				return _MapZoom;
			}
			set
			{
				_MapZoom = value;
			}
		}

		internal bool AddMarkerToCenter
		{
			get
			{
				return _AddMarkerToCenter;
			}

			set
			{
				_AddMarkerToCenter = value;
			}
		}

		internal bool DetailEnabled
		{
			get
			{
				return _DetailEnabled;
			}

			set
			{
				_DetailEnabled = value;
			}
		}

		internal string DetailTitle
		{
			get
			{
				return _DetailTitle;
			}

			set
			{
				_DetailTitle = value;
			}
		}

		internal string DetailSubtitle
		{
			get
			{
				return _DetailSubtitle;
			}

			set
			{
				_DetailSubtitle = value;
			}
		}

		internal string DetailAdress
		{
			get
			{
				return _DetailAdress;
			}

			set
			{
				_DetailAdress = value;
			}
		}

		internal LatLng DetailLocation
		{
			get
			{
				return _DetailLocation;
			}

			set
			{
				_DetailLocation = value;
			}
		}

		internal Application_item ApplicationItem
		{
			get
			{
				return _ApplicationItem;
			}

			set
			{
				_ApplicationItem = value;
			}
		}

		internal bool IsMapLoaded
		{
			get
			{
				return _isMapLoaded;
			}

			private set
			{
				_isMapLoaded = value;
			}
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Only zoom, location and the marker flag survive recreation; detail data and circle
			// options must be set again.
			if (savedInstanceState != null)
			{
				_MapZoom = savedInstanceState.GetFloat(nameof(Zoom));
				_Location = savedInstanceState.GetParcelable(nameof(Location)) as LatLng;
				AddMarkerToCenter = savedInstanceState.GetBoolean(nameof(AddMarkerToCenter));
			}
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutFloat(nameof(Zoom), _MapZoom);
			outState.PutParcelable(nameof(Location), _Location);
			outState.PutBoolean(nameof(AddMarkerToCenter), AddMarkerToCenter);
			base.OnSaveInstanceState(outState);
		}

		internal void SetDetail(Application_item item, LatLng location = null, string Address = null, string Title = null, string Subtitle = null)
		{
			if (item == null)
			{
				LOG.LogWarning("No Marker nor Application_item set !");
				return;
			}

			// The item's lat and lng are used only when no location was passed and both parse;
			// otherwise DetailLocation stays null and clicks fall back to Location.
			if (location == null && Converters.TryParse(item["lat"], out double lat) && Converters.TryParse(item["lng"], out double lng))
			{
				location = new LatLng(lat, lng);
			}

			DetailEnabled = true;
			ApplicationItem = item;
			DetailLocation = location;
			DetailAdress = Address ?? ApplicationItem["adress"] ?? string.Empty;
			// The title falls back to the item's "adress" value before its Caption.
			DetailTitle = Title ?? ApplicationItem["adress"] ?? ApplicationItem.Caption;
			DetailSubtitle = Subtitle;
		}

		internal void MoveCameraTo(CameraUpdate update, bool Animate = false)
		{
			// IsMapLoaded becomes true only in OnMapLoaded, so earlier calls are stored and
			// replayed then.
			if (IsMapLoaded)
				WhenMainThread(() => MoveCameraTo_impl(update, Animate));
			else
				_MakeMapReadyAction = () => WhenMainThread(() => MoveCameraTo_impl(update, Animate));

		}

		private void MoveCameraTo_impl(CameraUpdate update, bool Animate = false)
		{
			try
			{
				if (update.IsDisposed()) return;

				_googleMap.NotDisposed((map) =>
	            {
					if (Animate)
	                	map.AnimateCamera(update);
	                else
	                	map.MoveCamera(update);
	            });
			}
			catch (Java.Lang.IllegalStateException)
			{
					// On IllegalStateException the whole MoveCameraTo is posted back onto the map
					// view, which re-checks IsMapLoaded when it runs.
					MapView.NotDestroyed(view => { view.PostAction(() => MoveCameraTo(update, Animate), true); });
			}
			catch (System.Exception ex)
			{
				LOG.LogWarning("An error occurred when moving Google Map Camera");
				ex.Debug(null, true, false);

			}
		}

		private void SetupMap()
		{
			if (GoogleMap == null)
			{
				return;
			}

			if (GoogleMap == null)
			{
				return;
			}

			// Without AddMarkerToCenter nothing is drawn and the map click listener is never
			// registered, so taps on the map do not reach OnMapClicked.
			if (!AddMarkerToCenter)
			{
				return;
			}

			// Clear removes the previous marker and circle so repeated setups do not stack them.
			GoogleMap.Clear();
			Marker marker = GoogleMap.AddMarker(new MarkerOptions().SetPosition(Location));
			if (_CircleOptions != null)
			{
				Circle circle = GoogleMap.AddCircle(_CircleOptions);
			}
			var builder = new LatLngBounds.Builder();
			LatLng[] coordinates = GetBoundingCoordinates(Location, (int)(Zoom * 1000));
			coordinates.ForEach(l => builder.Include(l));
			LatLngBounds bounds = builder.Build();
			// Bounds are applied with 100 px padding and go through MoveCameraTo, so the move is
			// deferred if the map has not loaded.
			MoveCameraTo(CameraUpdateFactory.NewLatLngBounds(bounds, 100));
			GoogleMap.SetOnMapClickListener(this);
		}

		/// <summary>
		/// Returns the four corners of a square around center, with distance in meters. Example:
		/// distance 15000 at latitude 0 gives 15 km / 110.574235 ≈ 0.1357° of latitude, and the
		/// same change in longitude because cos(0) = 1. At latitude 60°, cos is 0.5, so the
		/// longitude change doubles to about 0.2713°.
		/// </summary>
		private LatLng[] GetBoundingCoordinates(LatLng center, int distance)
		{
			double distanceKm = distance / 1000d;
			double latitudeRadians = System.Math.PI / 180 * center.Latitude;
			double kmPerLatitudeDegree = 110.574235;
			double kmPerLongitudeDegree = 110.572833 * System.Math.Cos(latitudeRadians);
			double deltaLatitude = distanceKm / kmPerLatitudeDegree;
			double deltaLongitude = distanceKm / kmPerLongitudeDegree;
			double south = center.Latitude - deltaLatitude;
			double west = center.Longitude - deltaLongitude;
			double north = center.Latitude + deltaLatitude;
			double east = center.Longitude + deltaLongitude;
			return new LatLng[]
			{
				new LatLng(south, west),
				new LatLng(south, east),
				new LatLng(north, east),
				new LatLng(north, west)
			};
		}


		/// <summary>
		/// Only stores the circle, which SetupMap draws on its next run. The fill uses
		/// CornflowerBlue at half opacity.
		/// </summary>
		internal void SetRadius(LatLng Center, double radiusMeter = 50)
		{
			_CircleOptions = new CircleOptions()
			.InvokeCenter(Center)
			.InvokeRadius(radiusMeter)
			.InvokeFillColor(ColorTransparent.Create(ExtendedVisualElements.Current.CornflowerBlue, 1f / 2).ToAndroid())
			.InvokeStrokeColor(ExtendedVisualElements.Current.CornflowerBlue.ToAndroid())
			.InvokeStrokeWidth(0.5f);
		}

		private void OnMapClickedEvent(LatLng source)
		{
			// A detail location from SetDetail wins over the marker location.
			var position = DetailLocation ?? Location;

			if (position == null || !DetailEnabled)
			{
				return;
			}
			Application_item item = this.ApplicationItem ?? ApplicationContent.Current;
			if (item == null)
			{
				return;
			}

			// The detail item is resolved once and then reused: an existing DetailFragment child
			// if present, otherwise a new child captioned with DetailAdress.
			if (_DetailAppItem == null)
			{
				if (item.Children != null && item.Children.Count(s => s.ControllerType == typeof(DetailFragment)) > 0)
					_DetailAppItem = item.Children.FirstOrDefault(s => s.ControllerType == typeof(DetailFragment));
				else
					_DetailAppItem = item.CreateChildItem(DetailAdress ?? string.Empty, typeof(DetailFragment), true);
			}

			// Arguments are cleared on every click so keys from an earlier click cannot leak into
			// this one.
			if (_DetailAppItem.Arguments == null)
				_DetailAppItem.Arguments = new Dictionary<string, object>();
			else
				_DetailAppItem.Arguments.Clear();

			_DetailAppItem.Caption = DetailTitle ?? item.Caption;
			_DetailAppItem.Arguments["Title"] = DetailTitle ?? item.Caption;
			_DetailAppItem.Arguments["SubTitle"] = DetailSubtitle;
			_DetailAppItem.Arguments["lat"] = position.Latitude;
			_DetailAppItem.Arguments["lng"] = position.Longitude;
			_DetailAppItem.Arguments["adress"] = DetailAdress ?? string.Empty;

			StartActivity(Application_item.Player(Activity, _DetailAppItem));
		}

		/// <summary>
		/// Depth-first search: a child group's descendants are checked before the child itself, and
		/// the first SurfaceView found is returned.
		/// </summary>
		private SurfaceView FindSurfaceView(ViewGroup viewGroup)
		{
			int count = viewGroup.ChildCount;

			for (int i = 0; i < count; i++)
			{
				View child = viewGroup.GetChildAt(i);
				if (child is ViewGroup)
				{
					SurfaceView sfv = FindSurfaceView(child as ViewGroup);
					if (sfv != null)
					{
						return sfv;
					}
				}

				if (child is SurfaceView)
				{
					return child as SurfaceView;
				}
			}

			return null;
		}

		void SetUpMapIfNeeded()
		{
			if (MapView.IsDestroyed())
				return;

			// On API levels below 16 only, the map's SurfaceView is put on top and made
			// transparent, and its clicks are routed to OnSurfaceViewClicked.
			if ((int)Build.VERSION.SdkInt < 16)
			{
				this._surfaceView = FindSurfaceView(MapView);
				if (this._surfaceView != null)
				{
					this._surfaceView.SetZOrderOnTop(true);
					this._surfaceView.Holder.SetFormat(global::Android.Graphics.Format.Transparent);

					_surfaceView.SetOnClickListener(new ClickListener(OnSurfaceViewClicked));
					// The map comes later through GetMapAsync, and the map-ready handler runs this again.
					if (_googleMap != null)
					{
						_googleMap.UiSettings.MyLocationButtonEnabled = false;
						_googleMap.UiSettings.ZoomControlsEnabled = false;
					}

				}

			}
		}

		internal void ResumeMapFragment()
		{
			// _Visible makes repeated resume calls harmless; OnCreateView and OnResume both call
			// this.
			if (!_Visible)
			{
				if (!MapView.IsDestroyed())
				{
					MapView.OnResume();
					if ((int)Build.VERSION.SdkInt < 16)
					{
						ViewStates visibility = _surfaceView.NotDestroyed(sf => sf.Visibility = ViewStates.Visible);
					}
				}

				_Visible = true;
			}

		}

		internal void PauseMapFragment()
		{
			if (_Visible)
			{
				if (!MapView.IsDestroyed())
				{
					MapView.OnPause();

					if ((int)Build.VERSION.SdkInt < 16)
					{
						ViewStates visibility = _surfaceView.NotDestroyed(sf => sf.Visibility = ViewStates.Invisible);
					}
				}

				_Visible = false;
			}


		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// An existing MapView that is not destroyed is reused; otherwise a new TMapView is
			// created.
			_mapView = !MapView.IsDestroyed() ? MapView : new TMapView(Activity);
			MapView.OnCreate(savedInstanceState);

			ResumeMapFragment();

			try
			{
				// A missing Play Services exception is swallowed and setup continues.
				MapsInitializer.Initialize(Activity);
			}
			catch (GooglePlayServicesNotAvailableException)
			{
			}

			SetupMapView();
			SetUpMapIfNeeded();

			return MapView;
		}

		private void SetupMapView()
		{
			if (_googleMap != null || MapReadyCallbackActive)
			{
				return;
			}

			MapCallback callback = new MapCallback();
			callback.OnMapReadyHandler += (object sender, EventArgs e) =>
			{
				// Clearing the flag first allows a later SetupMapView to request a map again if
				// needed.
				MapReadyCallbackActive = false;
				this._googleMap = callback.Map;

				if (!this._googleMap.IsDisposed())
				{
					this._googleMap.SetOnMapLoadedCallback(this);
					SetUpMapIfNeeded();
				}

				// MapLoadedEvent fires when the map is ready, which is before OnMapLoaded sets
				// IsMapLoaded.
				MapLoadedEvent?.Invoke(MapView);

			};
			MapReadyCallbackActive = true;

			_mapView.GetMapAsync(callback);
		}

		public override void OnResume()
		{
			base.OnResume();
			if (!MapView.IsDestroyed())
			{
				ResumeMapFragment();
				SetupMap();
			}
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);

			if (savedInstanceState != null)
			{
				if (!MapView.IsDestroyed())
				{
					PauseMapFragment();
					SetupMap();
				}
			}
		}

		public override void OnPause()
		{
			base.OnPause();

			PauseMapFragment();
		}

		public override void OnDestroyView()
		{
			if (!MapView.IsDestroyed())
			{
				MapView.OnDestroy();
			}
			// Dropping both references makes the next OnCreateView create a fresh view and
			// SetupMapView request a new map.
			_mapView = null;
			_googleMap = null;
			base.OnDestroyView();
		}

		public override void OnLowMemory()
		{
			if (!MapView.IsDestroyed())
			{
				MapView.OnLowMemory();
			}

			base.OnLowMemory();
		}

		/// <summary>
		/// Bridges the Java ready callback to a C# event and keeps the delivered map in Map for the
		/// handler to read.
		/// </summary>
		private sealed class MapCallback : Java.Lang.Object, IOnMapReadyCallback
		{
			internal EventHandler OnMapReadyHandler;

			internal GoogleMap Map { get; private set; }

			public void OnMapReady(GoogleMap map)
			{
				Map = map;
				OnMapReadyHandler?.Invoke(this, EventArgs.Empty);
			}
		}

		public void OnMapClick(LatLng p0)
		{
			WeakActions.TryInvoke(OnMapClicked, p0);
		}

		public void OnMapLoaded()
		{
			// The deferred action runs at most once, then it is cleared.
			IsMapLoaded = true;
			WeakActions.TryInvoke(_MakeMapReadyAction);
			_MakeMapReadyAction = null;
		}

		private void OnSurfaceViewClicked(View view)
		{
			// A surface-view click reports the marker Location, not the tapped point.
			OnMapClick(Location);
		}

		public class ClickListener : Java.Lang.Object, View.IOnClickListener
		{
			private Action<View> action;

			public ClickListener(Action<View> action)
			{
				this.action = action;
			}

			public void OnClick(View v)
			{
				action?.Invoke(v);
			}
		}

		private sealed class TMapView : MapView
		{
			public TMapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public TMapView(Context p0) : base(p0)
			{
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
			}
		}
	}
}
