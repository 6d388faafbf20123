/*
 * Error callback that receives the exception typed as object.
 */
namespace A
{
	internal delegate void ErrorCallback(object exceptionObject);
}
