/*
 * Declares a callback that takes input bytes and a cache request, returns a result, and hands back
 * a second byte array through an out parameter.
 */
namespace A {

	internal delegate TResult CompressedResultHandler<TRequest, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TRequest> request, out byte[] compressed);
}
