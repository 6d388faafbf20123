/*
 * Six-member enum numbered 0 to 5.
 */
namespace A {
	internal enum RAE {
		I, W, V, J, Q, R
	}
}
