/*
 * Receives the ready map from the maps extensions library, keeps it in Map and then raises N, so
 * subscribers can read the map from the sender.
 */
using System;
using Com.Androidmapsextensions;
using IOnMapReadyCallback = Com.Androidmapsextensions.IOnMapReadyCallback;

namespace A
{
    internal sealed class ExtendedMapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
    {
        IGoogleMap map;
        public IGoogleMap Map
        {
            get
            {
                return map;
            }
            private set
            {
                map = value;
            }
        }        
        public void OnMapReady(IGoogleMap googleMap)
        {
            // Assigned before N is raised so handlers already see it.
            Map = googleMap;
            if (N != null)
            {
                N(this, EventArgs.Empty);
            }
        }
        public event EventHandler N;
    }
}
