/*
 * Contract for a monitoring service that keeps a readable list of ShakeInfo entries, lets callers
 * remove single entries, and reports activity through three events: a plain change event, a batch
 * update and a single found entry. Besides the entries, it has an Initialize call taking an
 * application item, a Configure call taking an MSC item, start, stop, pause and resume controls,
 * and a settable Allowed flag.
 */
using System.Collections.Generic;
namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IMonitoringService
    {
        void Initialize(Pelvedor.ApplicationItem context);
        void Configure(MSC item);
        void Start();
        void Stop();
        void Remove(Pelvedor.Services.ShakeInfo entry);
        bool Allowed { get; set; }
        void Resume();
        void Pause();
        List<Pelvedor.Services.ShakeInfo> Entries { get; }
        event System.Action Changed;
        event System.Action<IEnumerable<Pelvedor.Services.ShakeInfo>> EntriesUpdated;
        event System.Action<Pelvedor.Services.ShakeInfo> EntryFound;
    }
}
