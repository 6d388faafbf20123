// Stand-in for Mono.Android's Android.Locations.Geocoder: this device has no geocoding service, so a lookup
// fails with an IOException, as on a device without one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Locations
{
	public sealed partial class Geocoder : Java.Lang.Object
	{
		public Geocoder(Context context, Java.Util.Locale locale)
		{
			Locale = locale;
		}

		public Java.Util.Locale Locale { get; }

		public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
		{
			return Task.FromException<IList<Address>>(new Java.IO.IOException("Service not Available"));
		}

		public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
		{
			return Task.FromException<IList<Address>>(new Java.IO.IOException("Service not Available"));
		}
	}
}
