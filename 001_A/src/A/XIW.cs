/*
 * Callback that receives an unhandled exception as an untyped object.
 */
namespace A
{
	internal delegate void UnhandledExceptionHandler(object exceptionObject);
}
