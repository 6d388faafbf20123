/*
 * Contract for prefetching content, lists, property bags or URLs, singly or in lists, and for
 * cancelling a prefetch by its URL.
 */
namespace A
{
    interface IPrefetcher
    {
        void Prefetch(Pelvedor.CMSListContent content);
        void Prefetch(string url);
        void Prefetch(Pelvedor.PropertyBag item);
        void Prefetch(Pelvedor.CMSList list);
        void Prefetch(System.Collections.Generic.List<string> urls);
        void Prefetch(System.Collections.Generic.List<Pelvedor.PropertyBag> items);
        void Cancel(string url);
    }
}
