/*
 * Delegate producing a result from input bytes and a cache request.
 */
namespace A
{
	internal delegate TResult CRB<TRequest, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TRequest> request);
}
