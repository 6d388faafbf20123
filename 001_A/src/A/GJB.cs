/*
 * Generic contract: D and N map a C to a C, and Q is settable.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace A{
	internal interface GJB<C>
	{
		C D(C value);
		C N(C value);
		C Q {get; set;}
		Int32 T {get;}
		Int32 U {get;}
		void X();
	}
}
