/*
 * Declares a function shape that turns input bytes plus a cache request into a result.
 */
namespace A
{
    delegate TResult VHB<T, TResult>(byte[] input, Pelvedor.ICacheRequest<T> request);
}
