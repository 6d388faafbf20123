/*
 * Delegate that converts input bytes for a cache request into a result.
 */
namespace Pelvedor.Scripting
{
	internal delegate TResult ARB<T, TResult>(byte[] input, ICacheRequest<T> request);
}
