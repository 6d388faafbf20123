/*
 * Delegate like CRB that also hands back a byte array through its out parameter.
 */
namespace A
{
	internal delegate TResult ERB<TRequest, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TRequest> request, out byte[] compressed);
}
