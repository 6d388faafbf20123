/*
 * Delegate that parses a result from a file path together with the typed cache request.
 */
namespace A
{
    internal delegate TResult FileResultParser<TRequest, TResult>(string filepath, global::Pelvedor.ICacheRequest<TRequest> request);
}
