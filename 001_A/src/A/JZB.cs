/*
 * HTH takes a fallback Y and an ICacheRequest of H and returns a Y.
 */
namespace A
{
	internal delegate Y HTH<H, Y>(Y fallback, Pelvedor.ICacheRequest<H> request);
}
