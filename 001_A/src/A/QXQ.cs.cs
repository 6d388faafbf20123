/*
 * Delegate that handles an untyped exception object together with the download request it
 * concerns.
 */
namespace A
{
    internal delegate void DownloadExceptionHandler(object exceptionObject, IDownloadRequest request);
}
