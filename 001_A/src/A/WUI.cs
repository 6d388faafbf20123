/*
 * Declares a two-member enum whose members default to zero and one.
 */
namespace A {
	internal enum WUI {
		I,
		V
	}
}
