/*
 * Contract for a loadable list of XJR-derived items with loaded and failed events.
 */
using System.Collections.Generic;

namespace A
{
    [XKE(AllMembers = true)]
    internal interface IItemCollection<TItem> where TItem : XJR
    {
        List<TItem> Items { get; }

        void Load();

        event ListLoadedHandler Loaded;
        event LoadFailedHandler LoadFailed;
    }
}
