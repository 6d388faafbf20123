/*
 * Signature of IQuery.PartiallyFailed handlers: the sender, an exception object and the download
 * request.
 */
namespace A {
	internal delegate void QueryFailedHandler(IQuery sender, object exceptionObject, IDownloadRequest request);
}
