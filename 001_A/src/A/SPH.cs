/*
 * Two callback delegates for reporting results, output bytes and exceptions.
 */
namespace A
{
    using System;

    delegate void RequestCompletedCallback<T>(T result, byte[] output, Exception ex);
    delegate void ResultCallback<T>(Action<T, Exception> onCompleted);
}
