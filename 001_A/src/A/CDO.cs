using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Every member carries the GKO attribute through AllMembers.
    /// </summary>
    [GKO(AllMembers = true)]
    internal interface CDO
    {
        void DR(DSO content);
        void LR(UYJ item);
        void XR();
        void PR();
        void HR(PFJ item);

        bool Allowed
        {
            get;
            set;
        }

        void MR();
        void WR();

        List<PFJ> GR
        {
            get;
        }

        /// <summary>
        /// Raised with no data, with a batch of items, or with a single item.
        /// </summary>
        event Action BR;
        event Action<IEnumerable<PFJ>> ZR;
        event Action<PFJ> IR;
    }
}
