/*
 * Contract for loading data described by an NWE Request, with start, finish, loaded and failed
 * events and TryGetItems for typed access to the result.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal interface IDataSource
    {
        NWE Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        DateTime LastUpdated { get; }

        event DataLoadedHandler Loaded;
        event LoadFailedHandler LoadFailed;
        event Action LoadStarted;
        event Action LoadFinished;

        void Load(bool force = false);
        bool TryGetItems<T>(out IList<T> items);
    }
}
