/*
 * A two-member enum that distinguishes a primary option from a secondary one.
 */
namespace A {
	internal enum Variant {
		Primary,
		Secondary,
	}
}
