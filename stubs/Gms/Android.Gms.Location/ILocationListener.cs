// Stand-in for Google Play services' Android.Gms.Location.ILocationListener.
using System;
using Android.Runtime;

namespace Android.Gms.Location
{
	public partial interface ILocationListener : IJavaObject, IDisposable
	{
		void OnLocationChanged(global::Android.Locations.Location location);
	}
}
