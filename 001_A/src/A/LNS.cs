using System;

namespace A {
	/// <summary>
	/// Event data derived from EventArgs that holds a latitude, longitude, radius and name, all
	/// still writable through internal setters.
	/// </summary>
	internal class LNS : EventArgs {
		double latitude, longitude, radius;
		string name;

		/// <summary>
		/// Being private, this constructor keeps code outside the class from creating an instance
		/// without the four values.
		/// </summary>
		LNS() {}
		/// <summary>
		/// The properties store values unchecked, so NaN, negative radii or a null name are
		/// accepted as given.
		/// </summary>
		public LNS(double latitude, double longitude, double radius, string name) : this() {
			Latitude = latitude;
			Longitude = longitude;
			Radius = radius;
			Name = name;
		}

		internal double Latitude {
			get { return latitude; }
			set { latitude = value; }
		}
		internal double Longitude {
			get { return longitude; }
			set { longitude = value; }
		}
		internal double Radius {
			get { return radius; }
			set { radius = value; }
		}
		internal string Name {
			get { return name; }
			set { name = value; }
		}
	}
}
