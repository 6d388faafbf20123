// Stand-in for Google Play services' Android.Gms.Location.LocationEventArgs: a new fix, as an event argument.
using System;

namespace Android.Gms.Location
{
	public partial class LocationEventArgs : EventArgs
	{
		public LocationEventArgs(global::Android.Locations.Location location)
		{
			Location = location;
		}

		public global::Android.Locations.Location Location { get; private set; }
	}
}
