/*
 * Generic delegate types for turning a value into bytes, building a result from bytes or a file
 * path for a Pelvedor.ICacheRequest, substituting a fallback result, and signalling list loads and
 * completions.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal delegate byte[] ByteEncoder<T>(T input);




    internal delegate TResult BytesParser<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request);

    internal delegate TResult FallbackResolver<TId, TResult>(TResult fallback, global::Pelvedor.ICacheRequest<TId> request);


    internal delegate void ListLoadedHandler();


    internal delegate void AsyncCallbackOperation<T>(Action<T, Exception> onCompleted);

    internal delegate TResult FileParser<TId, TResult>(string filepath, global::Pelvedor.ICacheRequest<TId> request);


    internal delegate void CompletedHandler<T>(T result, byte[] output, Exception ex);

}
