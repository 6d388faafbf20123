/*
 * Exposes a settable Pelvedor cache request whose key type is the generic N.
 */
namespace A
{
	internal interface XAI<N>
	{
		global::Pelvedor.ICacheRequest<N> VZI { get; set; }
	}
}
