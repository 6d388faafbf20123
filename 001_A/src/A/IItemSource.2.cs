/*
 * Contract for a refreshable list of INQ items with load events.
 */
namespace A
{
    [YAJ(AllMembers = true)]
    interface IItemSource<TItem> where TItem : INQ
    {
        System.Collections.Generic.List<TItem> Items { get; }
        void Refresh();
        event KOQ DataLoaded;
        event XOQ LoadFailed;
    }
}
