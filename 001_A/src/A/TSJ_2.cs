/*
 * Parses the raw bytes of a cache request into a TResult.
 */
namespace A
{
	internal delegate TResult ResultParser<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request);
}
