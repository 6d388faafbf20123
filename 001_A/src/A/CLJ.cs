/*
 * Callback that receives an exception typed as a plain object, not as Exception.
 */
namespace A
{
	internal delegate void ExceptionCallback(object exceptionObject);
}
