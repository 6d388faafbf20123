/*
 * Parser producing a result from bytes and a request, also returning compressed bytes.
 */
namespace A
{
    delegate TResult CompressingResultParser<TId, TResult>(byte[] input, IWebRequest<TId> request, out byte[] compressed);
}
