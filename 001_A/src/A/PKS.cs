/*
 * Handles an exception passed as an untyped object.
 */
namespace A
{
	internal delegate void ExceptionHandler(object ex);
}
