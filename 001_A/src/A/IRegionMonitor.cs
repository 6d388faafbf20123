/*
 * Contract for tracking regions of type GBG. Applications and items register, and monitoring can
 * start, stop, pause and resume. One region can be selected. Listeners hear of changes, found
 * regions and selections through three events.
 */
namespace A
{
    using Pelvedor;
    using System;
    using System.Collections.Generic;

    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IRegionMonitor
    {
        void Register(ApplicationItem application);
        void Register(Pelvedor.PropertyBag item);
        void Start();
        void Stop();
        void Select(GBG region);
        bool Allowed { get; set; }
        void Pause();
        void Resume();
        List<GBG> Regions { get; }
        event Action Changed;
        event Action<IEnumerable<GBG>> RegionsFound;
        event Action<GBG> RegionSelected;
    }
}
