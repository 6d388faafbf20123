// Stand-in for Google Play services' Android.Gms.Maps.ILocationSource (named in the maps-extensions binding's
// signatures; nothing here calls it).
using System;
using Android.Runtime;

namespace Android.Gms.Maps
{
	public partial interface ILocationSource : IJavaObject, IDisposable
	{
	}
}
