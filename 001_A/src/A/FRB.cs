/*
 * Delegate producing a result from a file path and cache request.
 */
namespace A
{
	internal delegate TResult FRB<TRequest, TResult>(string filepath, global::Pelvedor.ICacheRequest<TRequest> request);
}
