/*
 * Receives the ready map from the maps extensions library, stores it in Map and then raises
 * MapReady.
 */
using System;
using Java.Lang;
using Com.Androidmapsextensions;

namespace Pelvedor.Helpers
{
  class MyOnExtendedMapReady : Java.Lang.Object, IOnMapReadyCallback, IDisposable
  {

    public event EventHandler MapReady;

    public void OnMapReady(IGoogleMap googleMap)
    {
      // Map is set before the event fires, so handlers can read it at once.
      this.Map = googleMap;
      if (MapReady != null)
        MapReady(this, EventArgs.Empty);
    }

    public IGoogleMap Map { get; private set; }
  }
}
