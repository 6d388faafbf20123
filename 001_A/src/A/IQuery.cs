/*
 * Contract for a query over ITweet results: Start, an optionally forced Refresh, a results list,
 * and Completed and PartiallyFailed events.
 */
using System.Collections.Generic;

namespace A
{
    internal interface IQuery
    {
        void Refresh(bool force = false);
        // Query has completed
        event QueryCompletedHandler Completed;
        // Okay-okay, half success:
        event QueryFailedHandler PartiallyFailed;
        void Start();
        List<Pelvedor.ITweet> GetResults();
    }
}
