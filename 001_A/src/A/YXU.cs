/*
 * Delegate producing a U from a file path and a cache request keyed by N.
 */
namespace A
{
	internal delegate U YXU<N, U>(string filepath, global::Pelvedor.ICacheRequest<N> request);
}
