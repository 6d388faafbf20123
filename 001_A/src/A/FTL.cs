using Pelvedor;
using System.Collections.Generic;

namespace A
{
    [AHE(AllMembers = true)]
    internal interface FTL<H> where H : RTL
    {
        List<H> DSL
        {
            get;
        }
        void RN ();
        event IUL HJE;
        event MUL EJE;
    }
}
