/*
 * Declares a generic contract exposing a list of NHC-based items, one parameterless method and two
 * events.
 */
namespace A
{
    using System.Collections.Generic;

    [Pelvedor.Preserve(AllMembers = true)]
    interface HHC<T>
        where T : NHC
    {
        List<T> RH { get; }

        void ED();

        event RCC BH;

        event SCC CH;
    }
}
