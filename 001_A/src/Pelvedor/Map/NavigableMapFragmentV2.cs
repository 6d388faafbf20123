/*
 * Receives the map-ready callback from the maps extensions library, keeps the delivered map in
 * Map, then raises MapReady; nothing is raised when no handler is subscribed.
 */
using System;
using Android.App;
using Android.OS;
using Com.Androidmapsextensions;

namespace Pelvedor.Map
{
	internal sealed class NavigableMapFragmentV2 : Java.Lang.Object,IOnMapReadyCallback
	{
		event EventHandler _mapReady;
		public IGoogleMap Map { private set; get; }


		public event EventHandler MapReady
		{
			add { _mapReady += value; }
			remove { _mapReady -= value; }
		}

		#region IOnMapReadyCallback implementation

		public void OnMapReady(IGoogleMap googleMap)
		{
			Map = googleMap;
			_mapReady?.Invoke(this, System.EventArgs.Empty);
		}

		#endregion
	}


}
