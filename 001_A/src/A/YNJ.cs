/*
 * Parser turning raw bytes and their request into a typed result.
 */
namespace A
{
    delegate TResult ResultParser<TId, TResult>(byte[] input, IWebRequest<TId> request);
}
