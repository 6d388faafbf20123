/*
 * Exposes a settable cache request keyed by TId on its implementer.
 */
namespace A
{
    internal interface IHasDownloadRequest<TId>
    {
        global::Pelvedor.ICacheRequest<TId> Request { get; set; }
    }
}
