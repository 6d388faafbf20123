/*
 * Delegate that takes input bytes and a typed cache request, and returns a TResult plus a second
 * byte array through its out parameter.
 */
namespace A {
	internal delegate TResult JJE<TRequest,TResult>(byte[] input,global::Pelvedor.ICacheRequest<TRequest> request,out byte[] compressed);
}
