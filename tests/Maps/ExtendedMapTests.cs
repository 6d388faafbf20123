using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Com.Androidmapsextensions;
using Xunit;
using MarkerOptions = Com.Androidmapsextensions.MarkerOptions;
using SupportMapFragment = Com.Androidmapsextensions.SupportMapFragment;
using IOnMapReadyCallback = Com.Androidmapsextensions.IOnMapReadyCallback;

namespace Tests.Maps
{
	// The maps-extensions binding (003) as the app's map screens use it: a fragment made with options hands its
	// extended map to a managed callback once its view exists, and the map keeps and clusters its markers.
	public class ExtendedMapTests
	{
		sealed class MapReady : Java.Lang.Object, IOnMapReadyCallback
		{
			public IGoogleMap Map;

			public void OnMapReady(IGoogleMap googleMap)
			{
				Map = googleMap;
			}
		}

		static IGoogleMap ShowMap(out SupportMapFragment fragment)
		{
			fragment = SupportMapFragment.NewInstance(new GoogleMapOptions().InvokeMapType(Android.Gms.Maps.GoogleMap.MapTypeNormal));
			var ready = new MapReady();
			fragment.GetExtendedMapAsync(ready);
			Assert.Null(ready.Map);
			fragment.OnCreateView(null, null, null);
			return ready.Map;
		}

		static IMarker Add(IGoogleMap map, double latitude, double longitude, string title)
		{
			var options = new MarkerOptions();
			options.Real.SetPosition(new LatLng(latitude, longitude));
			options.Real.SetTitle(title);
			return map.AddMarker(options);
		}

		[Fact]
		public void MapFromFragmentKeepsItsMarkers()
		{
			var map = ShowMap(out var fragment);

			Assert.NotNull(map);
			Assert.Same(map, fragment.ExtendedMap);
			var dam = Add(map, 52.3731, 4.8922, "Dam");
			var markers = map.Markers;
			Assert.Same(dam, Assert.Single(markers));
			Assert.Equal(new LatLng(52.3731, 4.8922), dam.Position);
			dam.ShowInfoWindow();
			Assert.True(markers[0].IsInfoWindowShown);
			Assert.False(string.IsNullOrEmpty(dam.Id));

			map.Clear();
			Assert.Empty(map.Markers);
		}

		[Fact]
		public void ClusteringGroupsNearbyMarkersUntilZoomedIn()
		{
			var map = ShowMap(out _);
			map.SetClustering(new ClusteringSettings());
			var dam = Add(map, 52.3731, 4.8922, "Dam");
			var station = Add(map, 52.3789, 4.9003, "Centraal");
			var paris = Add(map, 48.8566, 2.3522, "Paris");

			map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(52.37, 4.89), 7));
			var shown = map.DisplayedMarkers;
			Assert.Equal(2, shown.Count);
			var cluster = Assert.Single(shown, m => m.IsCluster);
			Assert.Equal(new[] { dam.Id, station.Id }, cluster.Markers.Select(m => m.Id).OrderBy(id => id));
			Assert.Contains(paris, shown);

			map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(52.37, 4.89), 16));
			Assert.Equal(3, map.DisplayedMarkers.Count);
			Assert.DoesNotContain(map.DisplayedMarkers, m => m.IsCluster);
			Assert.Equal(3, map.Markers.Count);
		}
	}
}
