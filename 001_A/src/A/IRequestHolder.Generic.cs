/*
 * Holds a settable cache request for requests keyed by TId.
 */
namespace A
{
	internal interface IRequestHolder<TId>
	{
		global::Pelvedor.ICacheRequest<TId> Request { get; set; }
	}
}
