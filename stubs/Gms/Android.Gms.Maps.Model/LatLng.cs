// Stand-in for Google Play services' Android.Gms.Maps.Model.LatLng: a point on the earth, as an immutable
// value. As in the maps library, the latitude is clamped to [-90, 90] and the longitude wrapped into
// [-180, 180). It is Parcelable, so a map screen keeps its point across recreation.
using System;
using System.Globalization;
using Android.OS;

namespace Android.Gms.Maps.Model
{
	public sealed partial class LatLng : Java.Lang.Object, IParcelable
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = Math.Max(-90.0, Math.Min(90.0, latitude));
			Longitude = -180.0 <= longitude && longitude < 180.0 ? longitude : ((longitude - 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
		}

		public double Latitude { get; private set; }

		public double Longitude { get; private set; }

		public override bool Equals(object obj)
		{
			return obj is LatLng other && other.Latitude.Equals(Latitude) && other.Longitude.Equals(Longitude);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Latitude, Longitude);
		}

		public int DescribeContents()
		{
			return 0;
		}

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			dest.WriteDouble(Latitude);
			dest.WriteDouble(Longitude);
		}

		[Java.Interop.ExportField("CREATOR")]
		static Creator InitializeCreator()
		{
			return new Creator();
		}

		sealed class Creator : Java.Lang.Object, IParcelableCreator
		{
			public Java.Lang.Object CreateFromParcel(Parcel source)
			{
				double latitude = source.ReadDouble();
				return new LatLng(latitude, source.ReadDouble());
			}

			public Java.Lang.Object[] NewArray(int size)
			{
				return new LatLng[size];
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", Latitude, Longitude);
		}
	}
}
