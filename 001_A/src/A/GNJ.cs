/*
 * Delegate producing a result from a fallback value and the request it belongs to.
 */
namespace A
{
    delegate TResult FallbackResultHandler<TId, TResult>(TResult fallback, IWebRequest<TId> request);
}
