/*
 * Delegate types for cache requests and asynchronous work: file loading, decompression that also
 * returns compressed bytes through out, fallback results, byte serialization, exception callbacks,
 * and an operation that reports a result and an Exception through one callback.
 */
namespace Pelvedor
{
	internal delegate TResult DecompressHandler<TRequest, TResult>(byte[] input, ICacheRequest<TRequest> request, out byte[] compressed);

	internal delegate void UnhandledExceptionHandler(object exceptionObject);

	internal delegate byte[] ByteSerializer<T>(T input);

	internal delegate TResult FallbackHandler<TRequest, TResult>(TResult fallback, ICacheRequest<TRequest> request);

	internal delegate TResult FileLoadHandler<TRequest, TResult>(string filepath, ICacheRequest<TRequest> request);

	internal delegate void ErrorHandler(object exception);

	internal delegate void ExceptionHandler(object exceptionObject);

	internal delegate void AsyncOperation<T>(System.Action<T, System.Exception> onCompleted);

	internal delegate System.Collections.Generic.IList<TItem> ItemSelector<TSource, TItem>(TSource dataObject);
}
