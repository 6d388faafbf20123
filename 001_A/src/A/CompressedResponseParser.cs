/*
 * Parses response bytes for a request and also returns compressed bytes through its out parameter.
 */
namespace A
{
    delegate TResult CompressedResponseParser<T, TResult>(byte[] input, IRequest<T> request, out byte[] compressed);
}
