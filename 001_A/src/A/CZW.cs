/*
 * Enum of eight members; its first member, I, is the default argument in FZW.R and LSW.W.
 */
namespace A {
	internal enum CZW {
		I,
		W,
		V,
		J,
		Q,
		R,
		D,
		Z
	}
}
