/*
 * Describes a refreshable data source that holds a request and an untyped data object, and raises
 * start, finish, loaded and failed events.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal interface IDataSource
    {
        REJ Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        DateTime LastUpdated { get; }

        event DataLoadedHandler Loaded;
        event DataErrorHandler Failed;
        event Action LoadStarted;
        event Action LoadFinished;

        /// <summary>
        /// Callers that omit force get false, the non-forced refresh.
        /// </summary>
        void Refresh(bool force = false);
        /// <summary>
        /// Try pattern: the bool result says whether the out list was filled.
        /// </summary>
        bool TryGetItems<TItem>(out IList<TItem> items);
    }
}
