/*
 * Contract for a reloadable list of items, with events for finished and failed loads.
 */
namespace A
{
    using Pelvedor;
    using System.Collections.Generic;

    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IItemCollection<TItem> where TItem : WQI
    {
        List<TItem> Items { get; }
        void Reload();
        event DDI ItemsLoaded;
        event HDI LoadFailed;
    }
}
