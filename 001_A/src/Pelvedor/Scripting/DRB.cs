/*
 * Delegate that maps a file path and a cache request to a result.
 */
namespace Pelvedor.Scripting
{
	internal delegate TResult DRB<T, TResult>(string filepath, ICacheRequest<T> request);
}
