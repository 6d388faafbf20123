/*
 * Declares the parts a web call can be built from, and a gallery contract with items, a refresh
 * operation and refreshed and failed notifications.
 */
using System.Collections.Generic;
namespace A
{
    enum WebCallComponentType { Header, Query, Template, Body, Local }

    [Pelvedor.Preserve(AllMembers = true)]
    interface IGallery<TItem> where TItem : IGalleryItem
    {
        List<TItem> Items {
            get;
        }
        void Refresh();
        event DataChangedHandler Refreshed;
        event FailedHandler Failed;
    }

}
