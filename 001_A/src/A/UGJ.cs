/*
 * Completion callback carrying a result, the output bytes and any exception.
 */
namespace A
{
    delegate void DownloadCompletedHandler<T>(T result, byte[] output, System.Exception ex);
}
