/*
 * Delegate computing a result from a fallback value and cache request.
 */
namespace A
{
	internal delegate TResult GRB<TRequest, TResult>(TResult fallback, global::Pelvedor.ICacheRequest<TRequest> request);
}
