/*
 * Delegate given a fallback value and the request, returning the result to use.
 */
namespace Pelvedor.Core
{
	internal delegate TResult FallbackProvider<TId, TResult>(TResult fallback, IDownloadRequest<TId> request);
}
