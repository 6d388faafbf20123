/*
 * Models one beacon keyed by proximity UUID, major and minor, and carries its latest signal, range
 * and when the range last changed. Equality ignores UUID case and also accepts a BeaconScan with
 * the same three identifiers.
 */
using System;
using Dw = MitaDex;

namespace Pelvedor
{
	[System.Diagnostics.DebuggerDisplay("{ProximityUuid}:{Major}:{Minor}")]
	internal class Beacon
	{
		public string ProximityUuid { get; private set; }
		public int Major { get; private set; }
		public int Minor { get; private set; }
		public int Range;

		public DateTime LastSeen { get; set; }
		public float Rssi { get; set; }
		public float TxPower { get; set; }

		public int RangePrevious { get; set; }
		public DateTime RangeUpdated { get; set; }

		public Beacon(string proximityuuid, int major, int minor)
		{
			Arg.NotNullOrWhiteSpace(proximityuuid);
			Arg.GreaterThan("Major", major, 0);
			Arg.GreaterThan("Minor", minor, 0);

			this.ProximityUuid = proximityuuid;
			this.Major = major;
			this.Minor = minor;
		}

		/// <summary>
		/// Builds the colon-separated lookup key, e.g. CreateKey("abc", 1, 2) gives "abc:1:2";
		/// major and minor default to 0.
		/// </summary>
		public static string CreateKey(string proximityuuid, int major = 0, int minor = 0)
		{
			return $"{proximityuuid}:{major}:{minor}";
		}

		public override int GetHashCode()
		{
			// The UUID is hashed case-insensitively to agree with Equals; XOR means swapped values
			// such as 1,2 and 2,1 share a hash yet stay unequal.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(ProximityUuid) ^ Major ^ Minor;
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return false;

			if (other is Beacon)
			{
				var b = (Beacon)other;

				return ProximityUuid.Equals(b.ProximityUuid, StringComparison.OrdinalIgnoreCase) && b.Major == Major && b.Minor == Minor;
			}
			else if (other is BeaconScan)
			{
				var bs = (BeaconScan)other;

				return this.ProximityUuid.Equals(bs.ProximityUuid, StringComparison.OrdinalIgnoreCase) && bs.Major == Major && bs.Minor == Minor;
			}
			return false;
		}
	}

}
