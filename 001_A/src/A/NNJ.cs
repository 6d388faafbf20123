/*
 * Delegate loading a result from a file path for a given request.
 */
namespace A
{
    delegate TResult FileResultLoader<TId, TResult>(string filepath, IWebRequest<TId> request);
}
