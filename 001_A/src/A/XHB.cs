/*
 * Declares a function shape that builds a result from bytes and a cache request, and also returns
 * compressed bytes through an out parameter.
 */
namespace A
{
    delegate TResult XHB<T, TResult>(byte[] input, Pelvedor.ICacheRequest<T> request, out byte[] compressed);
}
