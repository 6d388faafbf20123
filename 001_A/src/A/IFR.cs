/*
 * Two-valued enumeration; R is 0 and Q is 1.
 */
namespace A {
	internal enum IFR {
	R,Q
	}
}
