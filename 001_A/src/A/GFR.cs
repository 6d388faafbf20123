/*
 * Four-valued enumeration whose members R, Q, T and Y are 0 through 3.
 */
namespace A {
	internal enum GFR {
	R,Q,T,Y
	}
}
