/*
 * Enum with gaps in its values, from 1 to 18; 0 names no member, so default(LOE) is unnamed.
 */
using Android.Widget;
using Android.OS;
using Android.Content;
using Pelvedor.Services;
using Android.Runtime;
namespace A {
	internal enum LOE {
		I = 1, W = 3, V = 5, J = 6, Q = 13, R = 15, D = 16, Z = 17, O = 18
	}
}
