using Android.Gms.Maps;
using Android.Runtime;

namespace A
{
    using System;

    internal sealed class PGC : Java.Lang.Object, IOnMapReadyCallback
    {
        public event EventHandler I;

        public GoogleMap Map { get; private set; }

        public void OnMapReady(GoogleMap googleMap)
        {
            Map = googleMap;
            if (this.I != null)
                this.I(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Same adapter, for the Android Maps Extensions map type.
    /// </summary>
    internal sealed class JGC : Java.Lang.Object, Com.Androidmapsextensions.IOnMapReadyCallback
    {
        public event EventHandler I;

        public Com.Androidmapsextensions.IGoogleMap Map { get; private set; }

        public void OnMapReady(Com.Androidmapsextensions.IGoogleMap googleMap)
        {
            Map = googleMap;
            if (this.I != null)
                this.I(this, System.EventArgs.Empty);

        }
    }
}
