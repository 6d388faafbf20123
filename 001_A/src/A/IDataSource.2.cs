/*
 * Contract for a refreshable data source holding a YGJ request and its data object, with load
 * events and typed item retrieval.
 */
using System;
namespace A
{
    interface IDataSource
    {
        YGJ Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        DateTime LastUpdated { get; }
        event XBQ DataLoaded;
        event XOQ LoadFailed;
        event Action LoadStarted;
        event Action LoadFinished;
        void Refresh(bool force = false);
        bool TryGetItems<T>(out System.Collections.Generic.IList<T> items);
    }
}
