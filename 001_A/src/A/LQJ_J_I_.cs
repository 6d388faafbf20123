/*
 * Delegate that receives a fallback result and its request and returns a result.
 */
namespace A
{
    using CLU;

    internal delegate TResult FallbackHandler<TId, TResult>(TResult fallback, IDownloadRequest<TId> request);
}
