using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Turns a value of T into the bytes to store or send; the byte layout is left to each encoder.
    /// </summary>
    internal delegate byte[] ByteEncoder<T>(T input);

    internal delegate void ExceptionHandler(object exceptionObject);

    internal delegate void LoadFailedHandler(object ex);

    /// <summary>
    /// Starts work that reports back once through the supplied handler rather than returning a
    /// value.
    /// </summary>
    internal delegate void AsyncOperation<T>(CompletedHandler<T> completedHandler);

    internal delegate TResult BytesParser<TId, TResult>(byte[] input, IDownloadRequest<TId> request);

    internal delegate TResult FallbackResolver<TId, TResult>(TResult fallback, IDownloadRequest<TId> request);

    internal delegate void DataLoadedHandler();

    internal delegate void ListLoadedHandler();

    internal delegate void RequestFailedHandler(MVE sender, object exceptionObject, FWE request);

    internal delegate void AsyncCallbackOperation<T>(Action<T, Exception> onCompleted);

    internal delegate TResult FileParser<TId, TResult>(string filepath, IDownloadRequest<TId> request);

    internal delegate void ErrorHandler(object exception);

    /// <summary>
    /// Carries the parsed result, the raw bytes and any exception together, so a handler must check
    /// ex before trusting result.
    /// </summary>
    internal delegate void CompletedHandler<T>(T result, byte[] output, Exception ex);

    internal delegate IList<TItem> ItemsSelector<TSource, TItem>(TSource dataObject);
}
