/*
 * Reports an error object together with the file request involved.
 */
namespace A
{
	internal delegate void RequestErrorHandler(object exceptionObject, IFileRequest request);
}
