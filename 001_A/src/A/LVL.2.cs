/*
 * Delegate that receives a fallback result and its request and returns a result.
 */
namespace A
{
	internal delegate TResult FallbackHandler<TId, TResult>(TResult fallback, IWebCallRequest<TId> request);
}
