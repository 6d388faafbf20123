// Stand-in for the Java class com.androidmapsextensions.SupportMapFragment of the android-maps-extensions library,
// run in-process by the JNI stand-in. Its managed peer (the binding's SupportMapFragment, a Play services
// SupportMapFragment) hosts the map; this side hands out the extended map made over it, one per map.
using System;
using Android.Gms.Maps;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/SupportMapFragment")]
	internal sealed class SupportMapFragment
	{
		ExtendedMap extendedMap;

		[Register("<init>", "()V", "")]
		public SupportMapFragment()
		{
		}

		global::Android.Gms.Maps.SupportMapFragment Peer => JNIEnv.PeerOf<global::Android.Gms.Maps.SupportMapFragment>(this);

		[Register("newInstance", "()Lcom/androidmapsextensions/SupportMapFragment;", "")]
		public static SupportMapFragment NewInstance()
		{
			return NewInstance(null);
		}

		// The options go to the fragment as its arguments would on a device.
		[Register("newInstance", "(Lcom/google/android/gms/maps/GoogleMapOptions;)Lcom/androidmapsextensions/SupportMapFragment;", "")]
		public static SupportMapFragment NewInstance(GoogleMapOptions options)
		{
			var fragment = new SupportMapFragment();
			fragment.Peer.Options = options;
			return fragment;
		}

		// Null until the fragment's view, and so its map, exists.
		[Register("getExtendedMap", "()Lcom/androidmapsextensions/GoogleMap;", "")]
		public ExtendedMap GetExtendedMap()
		{
			return Extend(Peer.Map);
		}

		[Register("getExtendedMapAsync", "(Lcom/androidmapsextensions/OnMapReadyCallback;)V", "")]
		public void GetExtendedMapAsync(object callback)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			Peer.GetMapAsync(new MapReady(this, callback));
		}

		ExtendedMap Extend(GoogleMap map)
		{
			if (map == null)
				return null;
			if (extendedMap == null || extendedMap.Map != map)
				extendedMap = ExtendedMapFactory.Create(map, null);
			return extendedMap;
		}

		sealed class MapReady : Java.Lang.Object, IOnMapReadyCallback
		{
			readonly SupportMapFragment fragment;
			readonly object callback;

			public MapReady(SupportMapFragment fragment, object callback)
			{
				this.fragment = fragment;
				this.callback = callback;
			}

			public void OnMapReady(GoogleMap googleMap)
			{
				JNIEnv.CallJava(callback, "onMapReady", "(Lcom/androidmapsextensions/GoogleMap;)V", fragment.Extend(googleMap));
			}
		}
	}
}
