/*
 * Delegate that turns a field value into a string.
 */
namespace A {
	internal delegate string SJW(object fieldValue);
}
