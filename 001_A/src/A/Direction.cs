/*
 * Gives a direction as an int sign: Negative is -1, Positive is 1.
 */
namespace A {
	internal enum Direction : int {
		Negative = -1, Positive = 1,
	}
}
