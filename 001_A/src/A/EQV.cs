/*
 * Enum with I = 1 and W = -1, the reverse order of EOW.
 */
namespace A {
	internal enum EQV {
		I = 1,
		W = -1
	}
}
