/*
 * Delegate producing a result from a file path and its download request.
 */
namespace A
{
    using CLU;

    internal delegate TResult FileResultHandler<TId, TResult>(string filepath, IDownloadRequest<TId> request);
}
