/*
 * Exposes a flag, two strings, two ints and an object lookup by string.
 */
using Android.Widget;
using Pelvedor;
using System;
using System.Xml.Linq;
namespace A {
	internal interface KFE {
		Boolean U { get; }
		string X { get; }
		int EE { get; }
		int WE { get; }
		string VE { get; }
		Object IE(string I);
	}
}
