/*
 * Two-member enum numbered 0 and 1.
 */
namespace A {
	internal enum MTE {
		I, W
	}
}
