/*
 * Declares a function shape that produces a result from a fallback value and a cache request.
 */
namespace A
{
    delegate TResult ZHB<T, TResult>(TResult fallback, Pelvedor.ICacheRequest<T> request);
}
