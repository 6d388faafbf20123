/*
 * Delegate for an operation that reports its result or exception through onCompleted.
 */
namespace A
{
    delegate void AsyncOperation<T>(System.Action<T, System.Exception> onCompleted);
}
