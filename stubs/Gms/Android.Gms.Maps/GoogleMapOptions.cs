// Stand-in for Google Play services' Android.Gms.Maps.GoogleMapOptions: the settings a map view or fragment makes
// its map with; each setter returns the options so that calls chain.
namespace Android.Gms.Maps
{
	public sealed partial class GoogleMapOptions : Java.Lang.Object
	{
		internal int MapType { get; private set; } = GoogleMap.MapTypeNormal;

		internal bool ScrollGesturesEnabled { get; private set; } = true;

		internal bool ZoomControlsEnabled { get; private set; } = true;

		internal bool ZoomGesturesEnabled { get; private set; } = true;

		public GoogleMapOptions InvokeMapType(int mapType)
		{
			MapType = mapType;
			return this;
		}

		public GoogleMapOptions InvokeScrollGesturesEnabled(bool enabled)
		{
			ScrollGesturesEnabled = enabled;
			return this;
		}

		public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled)
		{
			ZoomControlsEnabled = enabled;
			return this;
		}

		public GoogleMapOptions InvokeZoomGesturesEnabled(bool enabled)
		{
			ZoomGesturesEnabled = enabled;
			return this;
		}
	}
}
