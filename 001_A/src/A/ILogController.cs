/*
 * Controls a log with optional forced initialization, start and completion events, clearing and
 * entry listing.
 */
namespace A
{
    using System.Collections.Generic;
    interface ILogController {
        void Initialize(bool force = false);
        event QSH Started;
        event ZSH Completed;
        void Clear();
        List<JSH> GetEntries();
    }
}
