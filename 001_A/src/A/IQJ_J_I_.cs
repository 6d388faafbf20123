/*
 * Delegate producing a result from a byte array and its cache request.
 */
namespace A
{
    internal delegate TResult ResponseBytesHandler<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request);
}
