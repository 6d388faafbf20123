// Stand-in for Google Play services' Android.Gms.Maps.MapView: the view that hosts a GoogleMap. The map is made
// in OnCreate, as on a device, and handed to every GetMapAsync callback, those asked for before included;
// OnDestroy lets it go. Nothing is drawn; a tap clicks the map.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Maps
{
	public partial class MapView : FrameLayout
	{
		readonly GoogleMapOptions options;
		readonly List<IOnMapReadyCallback> pending = new List<IOnMapReadyCallback>();
		GoogleMap map;

		public MapView(Context context) : base(context)
		{
		}

		public MapView(Context context, GoogleMapOptions options) : base(context)
		{
			this.options = options;
		}

		public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal GoogleMap Map => map;

		internal bool Resumed { get; private set; }

		public void OnCreate(Bundle savedInstanceState)
		{
			if (map != null)
				return;
			map = new GoogleMap(options);
			var callbacks = pending.ToArray();
			pending.Clear();
			foreach (var callback in callbacks)
				callback.OnMapReady(map);
			map.Rendered();
		}

		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			if (map != null)
				callback.OnMapReady(map);
			else
				pending.Add(callback);
		}

		public void OnResume()
		{
			Resumed = true;
		}

		public void OnPause()
		{
			Resumed = false;
		}

		public void OnDestroy()
		{
			Resumed = false;
			map = null;
			pending.Clear();
		}

		// A tap on the map clicks the map. Nothing is projected, so the point clicked is the camera's target, the
		// middle of the map, where the host taps.
		public override bool OnTouchEvent(Android.Views.MotionEvent e)
		{
			if (e.Action == Android.Views.MotionEventActions.Up && map?.MapClickListener != null)
				map.MapClickListener.OnMapClick(map.CameraPosition?.Target);
			return true;
		}

		// Nothing is drawn, so there are no tiles or caches to release.
		public void OnLowMemory()
		{
		}

		// OnCreate always makes a fresh map, so there is no map state to keep in the bundle.
		public void OnSaveInstanceState(Bundle outState)
		{
		}
	}
}
