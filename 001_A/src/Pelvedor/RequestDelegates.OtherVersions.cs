/*
 * Declares callback delegate types; UBK and UYK serve as event types in RBK and IEK, while several
 * generic ones take an ICacheRequest<T> alongside their input or fallback.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;

    internal delegate IList<R> FBK<T, R>(T dataObject);

    internal delegate void JLT(object exceptionObject);

    internal delegate R KCT<T, R>(string filepath, ICacheRequest<T> request);

    internal delegate void OCT<T>(T result, byte[] output, Exception ex);

    internal delegate T PCT<T>(object input);

    internal delegate void PLT<T>(Action<T, Exception> onCompleted);

    internal delegate R RCT<T, R>(R fallback, ICacheRequest<T> request);

    /// <summary>
    /// TCT hands back a second byte array through its out parameter besides the returned R.
    /// </summary>
    internal delegate R TCT<T, R>(byte[] input, ICacheRequest<T> request, out byte[] compressed);

    internal delegate byte[] TLT<T>(T input);

    internal delegate void UBK();

    internal delegate void UCT<T>(OCT<T> completedHandler);

    internal delegate void UYK(object ex);

    internal delegate R WET<T, R>(byte[] input, ICacheRequest<T> request);
}
