/*
 * Starts a request, taking the callback to invoke once it completes.
 */
namespace A
{
    delegate void RequestStarter<T>(RequestCompletedCallback<T> completedHandler);
}
