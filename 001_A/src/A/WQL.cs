/*
 * Callback that receives an exception as an untyped object.
 */
namespace A
{
	internal delegate void ExceptionHandler(object exceptionObject);
}
