/*
 * Delegate returning a U value from a fallback U and a cache request keyed by N.
 */
namespace A
{
	internal delegate U TXU<N, U>(U fallback, global::Pelvedor.ICacheRequest<N> request);
}
