/*
 * Callback delegate that receives an exception typed as a plain object.
 */
namespace A {
	internal delegate void ExceptionCallback(object exception);
}
