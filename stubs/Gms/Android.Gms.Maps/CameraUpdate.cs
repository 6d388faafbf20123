// Stand-in for Google Play services' Android.Gms.Maps.CameraUpdate: a camera move made by CameraUpdateFactory,
// worked out against the map it is applied to.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public sealed partial class CameraUpdate : Java.Lang.Object
	{
		readonly Func<GoogleMap, CameraPosition> apply;

		internal CameraUpdate(Func<GoogleMap, CameraPosition> apply)
		{
			this.apply = apply;
		}

		internal CameraPosition Apply(GoogleMap map)
		{
			return apply(map);
		}
	}
}
