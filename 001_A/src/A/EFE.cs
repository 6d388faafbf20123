/*
 * Generic contract exposing one settable JSE request of the same type argument.
 */
using Pelvedor;
using Android.Gms.Location;
using Android.Gms.Maps;
using Org.Json;
namespace A {
	internal interface EFE<I> {
		JSE<I> SKW { get; set; }
	}
}
