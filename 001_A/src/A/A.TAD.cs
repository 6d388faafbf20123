/*
 * Declares a six-member internal enum whose members take the default values zero through five.
 */
namespace A {
	internal enum XYI {
		I,
		V,
		G,
		T,
		J,
		O
	}
}
