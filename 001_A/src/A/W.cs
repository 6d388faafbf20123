/*
 * Declares a callback that takes a fallback result and a request, and a notification handler that
 * takes KIO.
 */
namespace A {
	internal delegate TResult FallbackResultHandler<TRequest, TResult>(TResult fallback, AIO<TRequest> request);
	internal delegate void NotificationHandler(KIO e);
}
