/*
 * Delegate taking bytes and a cache request, returning a result and handing back compressed bytes.
 */
namespace A
{
	internal delegate TResult XSB<TRequest, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TRequest> request, out byte[] compressed);
}
