// Stand-in for Google Play services' Android.Gms.Maps.IOnMapReadyCallback.
using System;
using Android.Runtime;

namespace Android.Gms.Maps
{
	public partial interface IOnMapReadyCallback : IJavaObject, IDisposable
	{
		void OnMapReady(GoogleMap googleMap);
	}
}
