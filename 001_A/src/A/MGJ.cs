/*
 * Delegate that starts a download and reports through the given completion handler.
 */
namespace A
{
    delegate void DownloadStarter<T>(DownloadCompletedHandler<T> completedHandler);
}
