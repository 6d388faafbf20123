/*
 * Contract for a refreshable list of items constrained to XDC, with events of types YOC and VOC
 * for item changes and errors.
 */
using System.Collections.Generic;
namespace A
{
    [RZQ(AllMembers = true)]
    internal interface IItemSource<T> where T : XDC
    {
        List<T> Items { get; }
        void Refresh();
        event YOC ItemsChanged;
        event VOC ErrorOccurred;
    }
}
