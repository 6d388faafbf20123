/*
 * Declares a photo source over a type constrained to IPhoto: a read-only list, a refresh-style
 * method RN, and events for updates and for failed updates. The Preserve attribute keeps all of
 * its members.
 */
using Pelvedor;
using System.Collections.Generic;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface FTL<H> where H : IPhoto
    {
        List<H> DSL
        {
            get;
        }
        void RN ();
        event PhotoSourceUpdatedEventHandler HJE;
        event DataSourceUpdateFailedEventHandler EJE;
    }
}
