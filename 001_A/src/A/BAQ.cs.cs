/*
 * Delegate that takes a fallback result and a VAQ-wrapped request and returns a result of the same
 * type.
 */
namespace A
{
    internal delegate TResult FallbackResultHandler<TRequest, TResult>(TResult fallback, VAQ<TRequest> request);
}
