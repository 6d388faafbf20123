// Stand-in for Mono.Android's Android.Locations.Location (minimal: a position fix as the location stand-ins
// hand it out).
namespace Android.Locations
{
	public partial class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
