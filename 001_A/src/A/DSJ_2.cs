/*
 * Builds a result from a file path and a download request.
 */
namespace A
{
	internal delegate TResult FileResultParser<TId, TResult>(string filepath, IDownloadRequest<TId> request);
}
