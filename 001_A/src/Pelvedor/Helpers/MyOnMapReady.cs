/*
 * Holds the GoogleMap passed in when it finishes loading, and raises MapReady only after Map is
 * set, so handlers can read Map immediately.
 */
using Android.Gms.Maps;
using Java.Lang;
using System;

namespace Pelvedor.Helpers
{
  class MyOnMapReady : Java.Lang.Object, IOnMapReadyCallback, IDisposable
  {

    public event EventHandler MapReady;

    public void OnMapReady(GoogleMap googleMap)
    {
      this.Map = googleMap;
      if (MapReady != null)
        MapReady(this, EventArgs.Empty);
    }

    public GoogleMap Map { get; private set; }
  }
}
