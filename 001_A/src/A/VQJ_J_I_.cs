namespace A
{
    /// <summary>
    /// The out parameter compressed must be assigned on every path that returns.
    /// </summary>
    internal delegate TResult CompressingBytesHandler<TId, TResult>(byte[] input, IDownloadRequest<TId> request, out byte[] compressed);
}
