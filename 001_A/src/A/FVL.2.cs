/*
 * Delegate that starts a web call, given its completion handler.
 */
namespace A
{
	internal delegate void WebCallStarter<TResult>(WebCallCompletedHandler<TResult> completedHandler);
}
