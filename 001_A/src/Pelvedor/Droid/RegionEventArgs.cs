/*
 * Carries a circular region's centre coordinates, radius and name as event data, set once through
 * the public constructor and exposed through internal read-write properties.
 */
using System;
using Android.Gms.Maps.Model;

namespace Pelvedor.Droid
{
	class RegionEventArgs: EventArgs
	{
		private double latitude;
		private double longitude;
		private double radius;
		private string name;


		/// <summary>
		/// Being private, this forces code outside the class to supply all four values.
		/// </summary>
		private RegionEventArgs()
		{
		}

		/// <summary>
		/// Values are stored unchecked, so out-of-range coordinates, a negative radius or a null
		/// name pass through unchanged.
		/// </summary>
		public RegionEventArgs(double latitude, double longitude, double radius, string name):
			this()
		{
			Latitude = latitude;
			Longitude = longitude;
			Radius = radius;
			Name = name;
		}

		internal double Latitude
		{
			get
			{
				return latitude;
			}
			set
			{
				latitude = value;
			}
		}

		internal double Longitude
		{
			get
			{
				return longitude;
			}
			set
			{
				longitude = value;
			}
		}

		internal double Radius
		{
			get
			{
				return radius;
			}
			set
			{
				radius = value;
			}
		}

		internal string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

	}
}
