// Stand-in for the Java side of com.androidmapsextensions.GoogleMap of the android-maps-extensions library (the
// map ExtendedMapFactory makes), run in-process by the JNI stand-in. It wraps a Play services map and keeps its
// own list of markers. With clustering on, the markers are grouped on a grid of cluster-size pixels over the
// Mercator world map at the camera's zoom (256 px wide at zoom 0); a cell holding at least the minimum count
// becomes one cluster marker at the markers' mean position, and the markers themselves are hidden. The grouping
// is worked out again whenever markers, camera or settings change.
using System;
using System.Collections.Generic;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/impl/ExtendedMap", Implements = new[] { "com/androidmapsextensions/GoogleMap" })]
	internal sealed class ExtendedMap
	{
		readonly List<ExtendedMarker> markers = new List<ExtendedMarker>();
		readonly List<ExtendedMarker> clusters = new List<ExtendedMarker>();
		ClusteringSettings clustering;

		internal ExtendedMap(GoogleMap map)
		{
			Map = map ?? throw new ArgumentNullException(nameof(map));
		}

		internal GoogleMap Map { get; private set; }

		[Register("addMarker", "(Lcom/androidmapsextensions/MarkerOptions;)Lcom/androidmapsextensions/Marker;", "")]
		public ExtendedMarker AddMarker(MarkerOptions options)
		{
			var marker = new ExtendedMarker(Map.AddMarker(options.Real), null);
			markers.Add(marker);
			Regroup();
			return marker;
		}

		[Register("clear", "()V", "")]
		public void Clear()
		{
			Map.Clear();
			markers.Clear();
			clusters.Clear();
		}

		[Register("getMarkers", "()Ljava/util/List;", "")]
		public List<object> GetMarkers()
		{
			return new List<object>(markers);
		}

		// What the map shows: the cluster markers and the markers in no cluster.
		[Register("getDisplayedMarkers", "()Ljava/util/List;", "")]
		public List<object> GetDisplayedMarkers()
		{
			var shown = new List<object>(clusters);
			foreach (var marker in markers)
				if (marker.Cluster == null)
					shown.Add(marker);
			return shown;
		}

		[Register("setClustering", "(Lcom/androidmapsextensions/ClusteringSettings;)V", "")]
		public void SetClustering(ClusteringSettings settings)
		{
			clustering = settings;
			Regroup();
		}

		[Register("moveCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V", "")]
		public void MoveCamera(CameraUpdate update)
		{
			Map.MoveCamera(update);
			Regroup();
		}

		[Register("animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V", "")]
		public void AnimateCamera(CameraUpdate update)
		{
			Map.AnimateCamera(update);
			Regroup();
		}

		[Register("getCameraPosition", "()Lcom/google/android/gms/maps/model/CameraPosition;", "")]
		public CameraPosition GetCameraPosition()
		{
			return Map.CameraPosition;
		}

		[Register("getUiSettings", "()Lcom/google/android/gms/maps/UiSettings;", "")]
		public UiSettings GetUiSettings()
		{
			return Map.UiSettings;
		}

		[Register("isMyLocationEnabled", "()Z", "")]
		public bool IsMyLocationEnabled()
		{
			return Map.MyLocationEnabled;
		}

		[Register("setMyLocationEnabled", "(Z)V", "")]
		public void SetMyLocationEnabled(bool enabled)
		{
			Map.MyLocationEnabled = enabled;
		}

		[Register("setOnMapLoadedCallback", "(Lcom/androidmapsextensions/GoogleMap$OnMapLoadedCallback;)V", "")]
		public void SetOnMapLoadedCallback(object callback)
		{
			Map.SetOnMapLoadedCallback(callback == null ? null : new MapLoaded(callback));
		}

		[Register("setOnInfoWindowClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowClickListener;)V", "")]
		public void SetOnInfoWindowClickListener(object listener)
		{
			Map.SetOnInfoWindowClickListener(listener == null ? null : new InfoWindowClick(this, listener));
		}

		ExtendedMarker Find(Marker real)
		{
			return markers.Find(m => m.Real == real) ?? clusters.Find(m => m.Real == real);
		}

		void Regroup()
		{
			foreach (var cluster in clusters)
				cluster.Real.Remove();
			clusters.Clear();
			foreach (var marker in markers)
				marker.Cluster = null;
			if (clustering != null && clustering.Enabled) {
				double cell = clustering.ClusterSize / (256 * Math.Pow(2, Map.CameraPosition.Zoom));
				var cells = new Dictionary<(long, long), List<ExtendedMarker>>();
				foreach (var marker in markers) {
					var p = marker.Real.Position;
					var key = ((long)Math.Floor(SphericalMercator.ScaleLongitude(p.Longitude) / cell), (long)Math.Floor(SphericalMercator.ScaleLatitude(p.Latitude) / cell));
					if (!cells.TryGetValue(key, out var members))
						cells[key] = members = new List<ExtendedMarker>();
					members.Add(marker);
				}
				foreach (var members in cells.Values) {
					if (members.Count < clustering.MinMarkersCount)
						continue;
					double lat = 0, lng = 0;
					foreach (var m in members) {
						lat += m.Real.Position.Latitude;
						lng += m.Real.Position.Longitude;
					}
					var cluster = new ExtendedMarker(Map.AddMarker(new global::Android.Gms.Maps.Model.MarkerOptions().SetPosition(new LatLng(lat / members.Count, lng / members.Count))), members);
					clusters.Add(cluster);
					foreach (var m in members)
						m.Cluster = cluster;
				}
			}
			foreach (var marker in markers) {
				marker.Real.Visible = marker.Cluster == null;
				if (marker.Cluster != null)
					marker.Real.HideInfoWindow();
			}
		}

		sealed class MapLoaded : Java.Lang.Object, GoogleMap.IOnMapLoadedCallback
		{
			readonly object callback;

			public MapLoaded(object callback)
			{
				this.callback = callback;
			}

			public void OnMapLoaded()
			{
				JNIEnv.CallJava(callback, "onMapLoaded", "()V");
			}
		}

		sealed class InfoWindowClick : Java.Lang.Object, GoogleMap.IOnInfoWindowClickListener
		{
			readonly ExtendedMap map;
			readonly object listener;

			public InfoWindowClick(ExtendedMap map, object listener)
			{
				this.map = map;
				this.listener = listener;
			}

			public void OnInfoWindowClick(Marker marker)
			{
				JNIEnv.CallJava(listener, "onInfoWindowClick", "(Lcom/androidmapsextensions/Marker;)V", map.Find(marker));
			}
		}
	}
}
