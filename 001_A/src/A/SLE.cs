/*
 * Void delegate taking one exception object.
 */
namespace A {
	internal delegate void SLE(object exception);
}
