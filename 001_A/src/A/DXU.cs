/*
 * Turns raw bytes plus the matching ICacheRequest into a U result.
 */
namespace A
{
	internal delegate U DXU<N, U>(byte[] input, global::Pelvedor.ICacheRequest<N> request);
}
