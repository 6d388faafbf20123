using System.Collections.Generic;

namespace A
{
    [YPJ(AllMembers = true)]
    internal interface IGallerySource<TItem> where TItem : IGalleryItem
    {
        /// <summary>
        /// Filled by Refresh; Loaded or Failed reports how it went.
        /// </summary>
        List<TItem> Items { get; }

        void Refresh();

        event QUA Loaded;
        event DataErrorHandler Failed;
    }
}
