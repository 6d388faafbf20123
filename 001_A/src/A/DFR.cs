/*
 * Three-valued enumeration; R, Q and T take the implicit values 0, 1 and 2.
 */
namespace A {
	internal enum DFR {
	R,Q,T
	}
}
