/*
 * An event-args type that carries a latitude, a longitude, a radius and a name. After
 * construction, code in this assembly can still change all four values through the internal
 * setters.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Pelvedor;
using Android.Media;
using Android.Content;

namespace A {
	internal class RPI : EventArgs {
		double latitude;
		double longitude;
		double radius;
		string name;
		/// <summary>
		/// Being private, this constructor leaves the four-value one as the only way to create an
		/// instance, so each value is assigned once through its property.
		/// </summary>
		RPI() {
		}
		public RPI(double latitude, double longitude, double radius, string name) : this() {
			Latitude = latitude;
			Longitude = longitude;
			Radius = radius;
			Name = name;
		}
		internal double Latitude{ get { return latitude; } set { latitude = value; } }
		internal double Longitude { get { return longitude; } set { longitude = value; } }
		internal double Radius { get { return radius; } set { radius = value; } }
		internal string Name { get { return name; } set { name = value; } }
	}
}
