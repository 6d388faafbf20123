/*
 * Receives the ready GoogleMap from Android's maps API, stores it in Map and then raises N with
 * empty event args.
 */
using System;
using Android.Gms.Maps;

namespace A
{
    internal sealed class GoogleMapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
    {
        GoogleMap map;
        public GoogleMap Map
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
        public void OnMapReady(GoogleMap googleMap)
        {
            // Stored before N is raised so handlers can read Map.
            Map = googleMap;
            if (N != null)
            {
                N(this, EventArgs.Empty);
            }
        }
        public event EventHandler N;
    }
}
