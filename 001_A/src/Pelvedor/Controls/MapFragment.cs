/*
 * Hosts a Google map inside a fragment: it builds a MapView, passes the fragment lifecycle calls
 * on to it, and requests the GoogleMap asynchronously. Once the map arrives, it draws a marker and
 * an optional circle at Center and fits the camera to a box around that point. Camera moves
 * requested before the map has loaded are held in UpdateLocation and run from OnMapLoaded. By
 * default a map click opens a detail screen. It does this by reusing or creating a child
 * ApplicationItem for MapviewActivity and filling in its title, subtitle, coordinates and address.
 * Zoom, center and the center-marker flag survive in saved state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;

namespace Pelvedor.Controls
{
	/// <summary>
	/// Implements the click and loaded callbacks so the fragment itself can be registered with the
	/// map in UpdateCenter and SetUpMapIfNeeded.
	/// </summary>
	class MapFragment : BaseFragment, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLoadedCallback
	{
		/// <summary>
		/// The MapView subclass used for every view this fragment creates; its Dispose only
		/// forwards to the base.
		/// </summary>
		class MLMapView : MapView
		{
			public MLMapView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
			{
			}

			public MLMapView(global::Android.Content.Context context) : base(context)
			{
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Called from the map-ready handler with the fragment's MapView, whether or not the map
		/// object turned out to be disposed.
		/// </summary>
		public Action<MapView> OnMapView;
		public Action<LatLng> OnClick;

		MapView _mapView;
		GoogleMap _googleMap;
		LatLng _center;
		/// <summary>
		/// Used by UpdateCenter as a distance, not a camera zoom level: it becomes Zoom * 1000
		/// meters, so the default 15 gives a 15000 m half-width box.
		/// </summary>
		float _zoom;
		/// <summary>
		/// Keeps ResumeMap and PauseMap from calling the MapView's OnResume or OnPause twice in a
		/// row.
		/// </summary>
		bool _mapResumed;
		SurfaceView _surfaceView;
		/// <summary>
		/// Stored so UpdateCenter can re-add the circle after each Map.Clear.
		/// </summary>
		CircleOptions _area;

		public MapView MapView 
		{
			get { return _mapView; }
		}

		public GoogleMap Map 
		{
			get { return _googleMap; }
		}

		public LatLng Center 
		{
			get
			{ 
				return _center;
			}
			set 
			{
				_center = value;
				// Setting Center redraws at once; setting Zoom only takes effect on the next
				// UpdateCenter.
				UpdateCenter();
			}
		}

		public float Zoom 
		{
			get
			{ 
				return _zoom; 
			}
			set
			{ 
				_zoom = value; 
			}
		}

		internal bool AddMarkerToCenter { get; set; }

		// The user's own position is drawn on the map once it is ready.
		internal bool ShowCurrentLocation { get; set; }

		internal bool DetailEnabled { get; set; }
		internal string DetailTitle { get; set; }
		internal string DetailSubtitle { get; set; }
		internal string DetailAdress { get; set; }
		internal LatLng DetailLocation { get; set; }
		internal ApplicationItem ApplicationItem { get; set; }

		internal bool IsMapLoaded { get; private set; }

		public MapFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public MapFragment()
		{
			DetailEnabled = true;
			// The default click handler ignores the clicked position and opens the detail screen.
			OnClick = new Action<LatLng>(loc => 
			{
				OpenDetailMapview();
			});
		}

		public MapFragment(LatLng center, float zoom = 15f, bool addMarkerToCenter = true, bool showCurrentLocation = false) : this()
		{
			_zoom = zoom;
			_center = center;
			AddMarkerToCenter = addMarkerToCenter;
			ShowCurrentLocation = showCurrentLocation;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// ShowCurrentLocation is not part of the saved state, unlike these three values.
			if (savedInstanceState != null)
			{
				_zoom = savedInstanceState.GetFloat("zoom");
				_center = savedInstanceState.GetParcelable("latlng") as LatLng;
				AddMarkerToCenter = savedInstanceState.GetBoolean("addMarkerToCenter");
			}
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutFloat("zoom", _zoom);
			outState.PutParcelable("latlng", _center);
			outState.PutBoolean("addMarkerToCenter", AddMarkerToCenter);

			base.OnSaveInstanceState(outState);
		}

		ApplicationItem _mapDetailApplicationItem;
		internal void InitDetail(ApplicationItem item, LatLng location = null, string adress = null, string title = null, string subtitle = null)
		{
			if (item == null) 
			{
				Log.Debug("Warning: Maps Detail ApplicationItem is NULL");
				return;
			}

			double lat, lon;

			// Coordinates are read from the item only when no location was passed; if either field
			// fails to parse, DetailLocation stays null and OpenDetailMapview falls back to
			// Center.
			if (location == null && Validation.TryParseDouble(item["Latitude"], out lat) && Validation.TryParseDouble(item["Longitude"], out lon)) 
				location = new LatLng(lat, lon);

			DetailEnabled = true;
			ApplicationItem = item;
			DetailLocation = location;
			DetailAdress = adress ?? ApplicationItem["adres"] ?? string.Empty;
			DetailTitle = title ?? ApplicationItem["adres"] ?? ApplicationItem.Caption;
			DetailSubtitle = subtitle;
		}

		/// <summary>
		/// Before the map has loaded, each call replaces UpdateLocation, so only the latest
		/// requested move runs once OnMapLoaded fires.
		/// </summary>
		internal void MoveCamera(CameraUpdate camera, bool animate = false)
		{
			if (IsMapLoaded)
			{
				UIManager.Execute(() => { InternalMoveCamera(camera, animate); });
				return;
			}

			UpdateLocation = () => { UIManager.Execute(() => { InternalMoveCamera(camera, animate); });	};
		}

		/// <summary>
		/// An IllegalStateException here means the view has no size yet; the move is retried
		/// through MoveCamera after layout.
		/// </summary>
		void InternalMoveCamera(CameraUpdate camera, bool animate = false)
		{
			try
			{
				if (camera.IsDisposed())
					return;

				Map.NotDisposed(m =>
				{ 
					if (animate) m.AnimateCamera(camera);
					else m.MoveCamera(camera); 
				});
			}
			catch (Java.Lang.IllegalStateException)
			{
				// wait for layout
				_mapView.NotDestroyed(mv => mv.OnLayout(()=> { MoveCamera(camera, animate); }));
			}
			catch (Exception ex)
			{
				Log.Info("Error moving map camera");
				ex.Debug();
			}
		}

		void UpdateCenter()
		{
			if (Map == null || Center == null || !AddMarkerToCenter)
				return;

			// Clear removes every marker and circle, which is why the region circle is added again
			// right after.
			Map.Clear();
			Map.AddMarker(new MarkerOptions().SetPosition(Center));
			
			if (_area != null)
				Map.AddCircle(_area);

			var builder = new LatLngBounds.Builder();
			// The bounds become a square around Center, and the 100 passed below is the padding in
			// pixels.
			GetBoundingBox(Center, (int)(Zoom * 1000)).ForEach(x => builder.Include(x));
			LatLngBounds bounds = builder.Build();

			MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 100));
			
			// The click listener is only attached once UpdateCenter gets past its guard, so clicks
			// are not reported without a center and a marker.
			Map.SetOnMapClickListener(this);
		}

		/// <summary>
		/// Returns the four corners of a box extending distanceInMeters from position on each side.
		/// Example: 15000 m at the equator gives 15 / 110.574235 ≈ 0.1357° of latitude and 15 /
		/// 110.572833 ≈ 0.1357° of longitude. At 60° latitude, cos = 0.5, so the longitude offset
		/// doubles to about 0.2713°.
		/// </summary>
		LatLng[] GetBoundingBox(LatLng position, int distanceInMeters)
		{
			var kmInLongitudeDegree = distanceInMeters / 1000.0;
			var latRadian = System.Math.PI / 180 * position.Latitude;
			var kmInLatitudeDegree = 110.574235;
			var kmInLongitudeDegreesAdjusted = 110.572833 * System.Math.Cos(latRadian);

			var latPlusAmount = kmInLongitudeDegree / kmInLatitudeDegree;
			var lonPlusAmount = kmInLongitudeDegree / kmInLongitudeDegreesAdjusted;

			var minLat = position.Latitude - latPlusAmount;
			var minLon = position.Longitude - lonPlusAmount;
			var maxLat = position.Latitude + latPlusAmount;
			var maxLon = position.Longitude + lonPlusAmount;

			return new[]
			{
				new LatLng(minLat, minLon),
				new LatLng(minLat, maxLon),
				new LatLng(maxLat, maxLon),
				new LatLng(maxLat, minLon)
			};
		}

		/// <summary>
		/// Only stores the circle; it appears on the next UpdateCenter.
		/// </summary>
		internal void AddRegionOverlay(LatLng center, double Radius = 50)
		{			
			_area = new CircleOptions()
				.InvokeCenter(center)
				.InvokeRadius(Radius)
				.InvokeFillColor((int)ColorUtil.FromAlpha(Theme.Colors["ControlBackgroundColor"], 0.5f))
				.InvokeStrokeColor((int)Theme.Colors["ControlTextColor"])
				.InvokeStrokeWidth(0.5f);
		}

		void OpenDetailMapview()
		{
			var center = DetailLocation ?? Center;
			// Uses the explicit detail location first, then the map center.
			if (center == null || !DetailEnabled)
				return;

			var item = ApplicationItem ?? AppData.CurrentItem;
			if (item == null)
				return;

			// The detail item is resolved once and reused afterwards, even if ApplicationItem
			// changes later.
			if (_mapDetailApplicationItem == null)
			{
				if (item.Children != null && item.Children.Count(x => x.ControllerType == typeof(MapviewActivity)) > 0)
				{
					_mapDetailApplicationItem = item.Children.FirstOrDefault(x => x.ControllerType == typeof(MapviewActivity));
				}
				else 
				{
					_mapDetailApplicationItem = item.CreateChild(DetailAdress ?? string.Empty, typeof(MapviewActivity), true);
				}
			}

			// Arguments are reset on every open so that values from an earlier open do not carry
			// over.
			if (_mapDetailApplicationItem.Arguments == null)
				_mapDetailApplicationItem.Arguments = new Dictionary<string, object>();
			else
				_mapDetailApplicationItem.Arguments.Clear ();

			_mapDetailApplicationItem.Caption = DetailTitle ?? item.Caption;
			_mapDetailApplicationItem.Arguments["title"] = DetailTitle ?? item.Caption;
			_mapDetailApplicationItem.Arguments["subtitle"] = DetailSubtitle;
			_mapDetailApplicationItem.Arguments["latitude"] = center.Latitude;
			_mapDetailApplicationItem.Arguments["longitude"] = center.Longitude;
			_mapDetailApplicationItem.Arguments["adres"] = DetailAdress ?? string.Empty;
																
			StartActivity(UIManager.CreateIntent(Activity, _mapDetailApplicationItem));
		}
			
		/// <summary>
		/// Depth-first search that returns the first SurfaceView found, searching inside nested
		/// groups before it tests the child itself.
		/// </summary>
		SurfaceView FindSurfaceView(ViewGroup group)
		{
			var count = group.ChildCount;

			for (var position = 0; position < count; position++)
			{
				View child = group.GetChildAt(position);
				if (child is ViewGroup)
				{
					var surfaceView = FindSurfaceView(child as ViewGroup);
					if (surfaceView != null)
						return surfaceView;
				}

				if (child is SurfaceView)
					return child as SurfaceView;
			}
			return null;
		}

		void TransparencyFix()
		{
			if (_mapView.IsDestroyed())
				return;

			// Applies only below Jelly Bean. The map's surface is put on top and made transparent,
			// and its taps are sent to OnMapClick with Center. The location and zoom buttons are
			// turned off.
			if (Build.VERSION.SdkInt< BuildVersionCodes.JellyBean)
			{
				_surfaceView = FindSurfaceView(_mapView);

				if (_surfaceView != null)
				{
					_surfaceView.SetZOrderOnTop(true);
					_surfaceView.Holder.SetFormat(Format.Transparent);

					_surfaceView.SetOnClickListener(new Components.Listeners.OnClickListener(_ => OnMapClick(Center)));
					if (Map != null)
					{
						Map.UiSettings.MyLocationButtonEnabled = false;
						Map.UiSettings.ZoomControlsEnabled = false;
					}
				}
			}
		}

		internal void ResumeMap()
		{
			if (_mapResumed) return;
			if (!_mapView.IsDestroyed ()) 
			{
				_mapView.OnResume ();
				if (Build.VERSION.SdkInt< BuildVersionCodes.JellyBean)
					_surfaceView.NotDestroyed (v => v.Visibility = ViewStates.Visible);
			}
			_mapResumed = true;
		}

		internal void PauseMap()
		{
			if (!_mapResumed) return;

			if (!_mapView.IsDestroyed ()) 
			{
				_mapView.OnPause ();
				if (Build.VERSION.SdkInt< BuildVersionCodes.JellyBean)
					_surfaceView.NotDestroyed (v => v.Visibility = ViewStates.Invisible);
			}

			_mapResumed = false;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Reuses the existing view unless the IsDestroyed check reports it destroyed, which
			// happens after OnDestroyView clears it.
			_mapView = _mapView.IsDestroyed() ? new MLMapView(Activity) : _mapView;

			// The MapView's OnCreate runs before the map is requested in SetUpMapIfNeeded.
			_mapView.OnCreate(savedInstanceState);
			ResumeMap();

			try 
			{
				//Used to initialize features
				MapsInitializer.Initialize(Activity);
			} 
			catch (GooglePlayServicesNotAvailableException)
			{
			}

			SetUpMapIfNeeded();
			TransparencyFix();

			return _mapView;
		}

		bool _gettingMap;
		/// <summary>
		/// _gettingMap blocks a second GetMapAsync while one request is still pending; it is
		/// cleared when the callback fires.
		/// </summary>
		void SetUpMapIfNeeded()
		{
			// Do a null check to confirm that we have not already instantiated the map.
			if (_googleMap == null && !_gettingMap)
			{
				var mapReadyCallback = new MyOnMapReady();
				mapReadyCallback.MapReady += delegate {
					_gettingMap = false;
					_googleMap = mapReadyCallback.Map;

					// The listener, location layer, transparency and center drawing are set up
					// only for a map object that is not disposed.
					if (!_googleMap.IsDisposed())
					{
						_googleMap.SetOnMapLoadedCallback(this);
						_googleMap.MyLocationEnabled = ShowCurrentLocation;
						TransparencyFix();
						UpdateCenter();
					}

					if (OnMapView != null)
						OnMapView(_mapView);
				};
				_gettingMap = true;
				_mapView.GetMapAsync(mapReadyCallback);
			}
		}

		public override void OnResume()
		{
			base.OnResume();

			if (!_mapView.IsDestroyed()) 
			{
				ResumeMap ();
				// Redraws the marker and camera each time the fragment resumes.
				UpdateCenter (); // Fix issue where overlays aren't drawn on app OnCreate			
			}
		}

		public override void OnViewStateRestored (Bundle savedInstanceState)
		{
			base.OnViewStateRestored (savedInstanceState);

			if (savedInstanceState != null && !_mapView.IsDestroyed())
			{
				// After state restore the map is paused, then the center is redrawn with the
				// restored values.
				PauseMap();
				UpdateCenter(); // Fix issue where overlays aren't drawn on app OnCreate
			}
		}

		public override void OnPause()
		{
			base.OnPause();

			PauseMap();
		}

		public override void OnDestroyView()
		{
			if (!_mapView.IsDestroyed())
				_mapView.OnDestroy();
			// Dropping both references makes the next OnCreateView build a new view and request a
			// new map.
			_mapView = null;
			_googleMap = null;

			base.OnDestroyView();
		}

		public override void OnLowMemory()
		{
			if (!_mapView.IsDestroyed()) 
			{
				_mapView.OnLowMemory ();
			}

			base.OnLowMemory();
		}

		public void OnMapClick(LatLng p0)
		{
			OnClick.Dispatch(p0);
		}
		Action UpdateLocation;

		/// <summary>
		/// Once loaded, MoveCamera runs immediately. The single pending move runs here and is then
		/// cleared.
		/// </summary>
		public void OnMapLoaded()
		{
			IsMapLoaded = true;
			UpdateLocation.Dispatch();
			UpdateLocation = null;
		}
	}
}
