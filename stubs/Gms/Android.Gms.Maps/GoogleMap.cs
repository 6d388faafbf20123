// Stand-in for Google Play services' Android.Gms.Maps.GoogleMap: a map that draws nothing. It keeps its markers,
// circles, camera, settings and listeners in memory. There is no touch here, so the click, drag and
// info-window listeners are kept but never called; the map counts as rendered once its MapView has made it.
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace Android.Gms.Maps
{
	public sealed partial class GoogleMap : Java.Lang.Object
	{
		public const int MapTypeNone = 0;
		public const int MapTypeNormal = 1;
		public const int MapTypeSatellite = 2;
		public const int MapTypeTerrain = 3;
		public const int MapTypeHybrid = 4;

		// Without a layout pass the map has no measured size; a camera that frames bounds is fitted to this
		// nominal phone-sized viewport (pixels).
		internal const int ViewportWidth = 1080;
		internal const int ViewportHeight = 1920;

		int nextMarkerId;
		bool rendered;
		IOnMapLoadedCallback loadedCallback;

		internal GoogleMap(GoogleMapOptions options)
		{
			UiSettings = new UiSettings();
			MapType = MapTypeNormal;
			CameraPosition = new CameraPosition(new LatLng(0, 0), MinZoomLevel, 0, 0);
			if (options != null) {
				MapType = options.MapType;
				UiSettings.ScrollGesturesEnabled = options.ScrollGesturesEnabled;
				UiSettings.ZoomControlsEnabled = options.ZoomControlsEnabled;
				UiSettings.ZoomGesturesEnabled = options.ZoomGesturesEnabled;
			}
		}

		internal List<Marker> Markers { get; } = new List<Marker>();

		internal List<Circle> Circles { get; } = new List<Circle>();

		internal Marker InfoWindowMarker { get; set; }

		internal IOnMapClickListener MapClickListener { get; private set; }

		internal IOnMapLongClickListener MapLongClickListener { get; private set; }

		internal IOnInfoWindowClickListener InfoWindowClickListener { get; private set; }

		internal IOnMarkerDragListener MarkerDragListener { get; private set; }

		internal IOnMyLocationButtonClickListener MyLocationButtonClickListener { get; private set; }

		public CameraPosition CameraPosition { get; private set; }

		internal float MinZoomLevel => 2f;

		internal float MaxZoomLevel => 21f;

		public UiSettings UiSettings { get; private set; }

		internal int MapType { get; set; }

		public bool MyLocationEnabled { get; set; }

		public Marker AddMarker(MarkerOptions options)
		{
			var marker = new Marker(this, "m" + nextMarkerId++, options);
			Markers.Add(marker);
			return marker;
		}

		public Circle AddCircle(CircleOptions options)
		{
			var circle = new Circle(this, options);
			Circles.Add(circle);
			return circle;
		}

		public void Clear()
		{
			InfoWindowMarker = null;
			Markers.Clear();
			Circles.Clear();
		}

		public void MoveCamera(CameraUpdate update)
		{
			if (update == null)
				throw new ArgumentNullException(nameof(update));
			CameraPosition = update.Apply(this);
		}

		// Nothing is drawn, so an animation ends as soon as it starts.
		public void AnimateCamera(CameraUpdate update)
		{
			MoveCamera(update);
		}

		internal float ClampZoom(float zoom)
		{
			return Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, zoom));
		}

		public void SetOnMapClickListener(IOnMapClickListener listener)
		{
			MapClickListener = listener;
		}

		public void SetOnMapLongClickListener(IOnMapLongClickListener listener)
		{
			MapLongClickListener = listener;
		}

		public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener)
		{
			InfoWindowClickListener = listener;
		}

		public void SetOnMarkerDragListener(IOnMarkerDragListener listener)
		{
			MarkerDragListener = listener;
		}

		public void SetOnMyLocationButtonClickListener(IOnMyLocationButtonClickListener listener)
		{
			MyLocationButtonClickListener = listener;
		}

		// As on a device the callback runs once: now if the map is rendered, else when it is.
		public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback)
		{
			loadedCallback = callback;
			if (rendered)
				FireLoaded();
		}

		internal void Rendered()
		{
			rendered = true;
			FireLoaded();
		}

		void FireLoaded()
		{
			var callback = loadedCallback;
			loadedCallback = null;
			callback?.OnMapLoaded();
		}

		public interface ICancelableCallback : IJavaObject, IDisposable
		{
			void OnCancel();

			void OnFinish();
		}

		public interface IOnMapClickListener : IJavaObject, IDisposable
		{
			void OnMapClick(LatLng point);
		}

		public interface IOnMapLongClickListener : IJavaObject, IDisposable
		{
			void OnMapLongClick(LatLng point);
		}

		public interface IOnMapLoadedCallback : IJavaObject, IDisposable
		{
			void OnMapLoaded();
		}

		public interface IOnInfoWindowClickListener : IJavaObject, IDisposable
		{
			void OnInfoWindowClick(Marker marker);
		}

		public interface IOnMarkerDragListener : IJavaObject, IDisposable
		{
			void OnMarkerDrag(Marker marker);

			void OnMarkerDragEnd(Marker marker);

			void OnMarkerDragStart(Marker marker);
		}

		public interface IOnMyLocationButtonClickListener : IJavaObject, IDisposable
		{
			bool OnMyLocationButtonClick();
		}

		public interface IOnMyLocationChangeListener : IJavaObject, IDisposable
		{
			void OnMyLocationChange(global::Android.Locations.Location location);
		}

		public interface ISnapshotReadyCallback : IJavaObject, IDisposable
		{
			void OnSnapshotReady(global::Android.Graphics.Bitmap snapshot);
		}

		public interface IOnCameraChangeListener : IJavaObject, IDisposable
		{
			void OnCameraChange(CameraPosition position);
		}

		public interface IOnCameraIdleListener : IJavaObject, IDisposable
		{
			void OnCameraIdle();
		}

		public interface IOnCameraMoveCanceledListener : IJavaObject, IDisposable
		{
			void OnCameraMoveCanceled();
		}

		public interface IOnCameraMoveListener : IJavaObject, IDisposable
		{
			void OnCameraMove();
		}

		public interface IOnCameraMoveStartedListener : IJavaObject, IDisposable
		{
			void OnCameraMoveStarted(int reason);
		}
	}
}
