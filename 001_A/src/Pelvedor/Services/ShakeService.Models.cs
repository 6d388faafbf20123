/*
 * Holds one shake record: times, a round trip, coordinates with an offset, identifying strings, a
 * confirmation flag and a payload; the constructor starts every string empty, not null.
 */
using System;

namespace Pelvedor.Services
{
	[Foundation.Preserve(AllMembers = true)]
	internal class ShakeInfo
	{
		public DateTime Received;
		public DateTime Timestamp;
		public int Roundtrip;
		public double Lng;
		public double Lat;
		public double GeoOffset;
		public string Name;
		public string PhotoId;
		public string DeviceId;
		public string Id;
		public bool Confirmed;
		public string Payload;

		public ShakeInfo()
		{
			Name = PhotoId = DeviceId = Id = Payload = string.Empty;
			Lng = Lat = GeoOffset = 0;
			Confirmed = false;
		}
	}
}
