/*
 * Content loaded through a NetworkRequest into DataObject, with an optionally forced Refresh, load
 * start, finish, success and failure events, and TryGetItems returning a bool with typed items in
 * an out list.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal interface IRefreshableContent
    {
        Pelvedor.NetworkRequest Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        // Date of content, updated after a successful refresh
        DateTime ContentDate { get; }
        event ContentLoadedHandler Loaded;
        event LoadFailedHandler LoadFailed;
        event Action LoadStarted;
        event Action LoadFinished;
        void Refresh(bool force = false);
        bool TryGetItems<T>(out IList<T> items);
    }
}
