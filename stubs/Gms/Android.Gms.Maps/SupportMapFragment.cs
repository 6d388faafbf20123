// Stand-in for Google Play services' Android.Gms.Maps.SupportMapFragment: a fragment whose view is a MapView made
// with the fragment's options. GetMapAsync callbacks asked for before the view exists get the map once it does.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;

namespace Android.Gms.Maps
{
	public partial class SupportMapFragment : Fragment
	{
		readonly List<IOnMapReadyCallback> pending = new List<IOnMapReadyCallback>();
		MapView mapView;

		public SupportMapFragment()
		{
		}

		protected SupportMapFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal GoogleMapOptions Options { get; set; }

		public static SupportMapFragment NewInstance()
		{
			return new SupportMapFragment();
		}

		public static SupportMapFragment NewInstance(GoogleMapOptions options)
		{
			return new SupportMapFragment { Options = options };
		}

		// The map once the fragment's view exists, else null.
		public GoogleMap Map => mapView?.Map;

		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			if (mapView != null)
				mapView.GetMapAsync(callback);
			else
				pending.Add(callback);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			mapView = new MapView(container?.Context, Options);
			mapView.OnCreate(savedInstanceState);
			var callbacks = pending.ToArray();
			pending.Clear();
			foreach (var callback in callbacks)
				mapView.GetMapAsync(callback);
			return mapView;
		}
	}
}
