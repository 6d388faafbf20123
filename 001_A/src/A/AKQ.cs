/*
 * Delegate type: from input bytes and a typed request, returns TResult and outputs a byte array.
 */
using System;
namespace A {
    delegate TResult CompressingRequestHandler<TRequest, TResult> (Byte[] input, global::Pelvedor.ICacheRequest<TRequest> request, out Byte[] compressed);
}
