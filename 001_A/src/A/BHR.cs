/*
 * Three-valued enumeration; with no explicit values, R, Q and T are 0, 1 and 2.
 */
namespace A {
	internal enum BHR {
	R,Q,T
	}
}
