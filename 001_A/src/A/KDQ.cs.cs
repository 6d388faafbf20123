/*
 * Delegate that parses a result from raw bytes together with the typed cache request.
 */
namespace A
{
    internal delegate TResult ByteResultParser<TRequest, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TRequest> request);
}
