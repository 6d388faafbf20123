// Stand-in for Google Play services' Android.Gms.Location.LocationServices: the location API and its fused
// location provider.
using Android.Gms.Common.Apis;

namespace Android.Gms.Location
{
	public sealed partial class LocationServices : Java.Lang.Object
	{
		public static Api Api { get; } = new Api("LocationServices.API");

		public static FusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();
	}
}
