/*
 * Reports an exception object together with the related data request.
 */
namespace A
{
	internal delegate void RequestExceptionHandler (object exceptionObject, Pelvedor.IDataRequest request);
}
