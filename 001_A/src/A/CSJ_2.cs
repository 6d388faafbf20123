/*
 * Parses bytes for a cache request and also returns compressed bytes through out.
 */
namespace A
{
	internal delegate TResult CompressingResultParser<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request, out byte[] compressed);
}
