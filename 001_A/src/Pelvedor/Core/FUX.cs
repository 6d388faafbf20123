/*
 * Delegate that turns downloaded bytes plus their request into a typed result.
 */
namespace Pelvedor.Core
{
	internal delegate TResult DataParser<TId, TResult>(byte[] input, IDownloadRequest<TId> request);
}
