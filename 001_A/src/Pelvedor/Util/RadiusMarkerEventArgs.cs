/*
 * Event data describing a named circular marker: a latitude/longitude center and a radius, all set
 * at construction and changeable afterwards through internal setters.
 */
using System;

namespace Pelvedor.Utilities {
	internal class RadiusMarkerEventArgs : EventArgs //my radius marker
	{ 	
		private double latitude;
		private double longitude;
		private double radius;
		private string name;

		/// <summary>
		/// Private, so outside code must supply every value; the public constructor chains to it.
		/// </summary>
		private RadiusMarkerEventArgs()
		{
		}

		/// <summary>
		/// Stores the arguments unchecked, so a null name or negative radius passes through.
		/// </summary>
		public RadiusMarkerEventArgs(double latitude, double longitude, double radius, string name)
			: this()
		{
			this.Latitude = latitude;
			this.Longitude = longitude;
			this.Radius = radius;
			this.Name = name;
		}

		// Properties
		internal double Latitude
		{
			get
			{
				return this.latitude;
			}
			set
			{
				this.latitude = value;
			}
		}

		internal double Longitude
		{
			get
			{
				return this.longitude;
			}
			set
			{
				this.longitude = value;
			}
		}

		internal double Radius
		{
			get
			{
				return this.radius;
			}
			set
			{
				this.radius = value;
			}
		}
		internal string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}
}
