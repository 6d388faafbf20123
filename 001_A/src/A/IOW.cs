/*
 * Enum with I = -1 and W to J at 1 to 3; no member is 0, so default(IOW) names no member.
 */
namespace A {
	internal enum IOW {
		I = -1,
		W = 1,
		V = 2,
		J = 3
	}
}
