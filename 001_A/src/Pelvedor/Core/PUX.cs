/*
 * Delegate turning a file path and its download request into a typed result.
 */
namespace Pelvedor.Core
{
	internal delegate TResult FileParser<TId, TResult>(string filepath, IDownloadRequest<TId> request);
}
