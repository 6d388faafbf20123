/*
 * Declares a refreshable data source that holds a network request and its data object. It reports
 * when it last refreshed, raises start, end, success and failure events, and gives typed access to
 * its items through TryGetItems.
 */
using System;
using System.Collections.Generic;
namespace A
{
    interface IDataFetcher
    {
        Pelvedor.NetworkRequest Request {
            get;
            set;
        }
        object DataObject {
            get;
            set;
        }
        bool CanRefresh {
            get;
        }
        DateTime LastRefreshed {
            get;
        }
        event RefreshedHandler Refreshed;
        event FailedHandler Failed;
        event Action RefreshStarted;
        event Action RefreshEnded;
        void Refresh(bool force = false);
        bool TryGetItems<T>(out IList<T> items);
    }
}
