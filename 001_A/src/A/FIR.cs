/*
 * Six-valued enumeration, R through G, with the implicit values 0 to 5.
 */
namespace A {
	internal enum FIR {
	R,Q,T,Y,Z,G
	}
}
