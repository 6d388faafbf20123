/*
 * Delegate producing a result from bytes and a cache request, also outputting compressed bytes.
 */
namespace A
{
    internal delegate TResult CompressingBytesHandler<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request, out byte[] compressed);
}
