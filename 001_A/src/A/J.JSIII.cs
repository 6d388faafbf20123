/*
 * Declares an interface whose single method takes a Pelvedor property bag.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using System.Diagnostics.CodeAnalysis;

namespace A {
	internal interface YOV {

		void I(Pelvedor.PropertyBag I);
	}
}
