/*
 * Delegate that computes a result from a fallback value and a cache request.
 */
namespace A
{
	internal delegate TResult FallbackResultHandler<TId, TResult>(TResult fallback, global::Pelvedor.ICacheRequest<TId> request);
}
