/*
 * Describes a refreshable source that exposes gallery items as a list, reporting success through
 * Loaded and errors through Failed.
 */
using System.Collections.Generic;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IGallerySource<TItem> where TItem : IGalleryItem
    {
        List<TItem> Items { get; }

        void Refresh();

        event A.DataChangedHandler Loaded;
        event DataErrorHandler Failed;
    }
}
