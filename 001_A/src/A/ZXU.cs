/*
 * Delegate producing a U from input bytes and a cache request, also returning compressed bytes
 * through an out parameter.
 */
namespace A
{
	internal delegate U ZXU<N, U>(byte[] input, global::Pelvedor.ICacheRequest<N> request, out byte[] compressed);
}
