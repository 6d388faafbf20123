/*
 * Declares YMJ, which accepts application items, property bags and ShakeInfo values, exposes a
 * ShakeInfo list and an Allowed flag, and raises three events: one with no data, one with a single
 * ShakeInfo, and one with a sequence of them.
 */
using System;
using System.Collections.Generic;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface YMJ
    {

        void CRJ( Pelvedor.ApplicationItem V );
        void ORJ( Pelvedor.PropertyBag V );

        void FRJ();
        void SRJ();
        void ERJ( Pelvedor.Services.ShakeInfo V );

        bool Allowed { get; set; }

        void KRJ();
        void BRJ();

        event Action SXD;
        event Action< IEnumerable< Pelvedor.Services.ShakeInfo > > EXD;
        event Action< Pelvedor.Services.ShakeInfo > HXD;

        List< Pelvedor.Services.ShakeInfo > LRJ { get; }
    }

    /// <summary>
    /// V is zero, so an unassigned ZFD field reads as V.
    /// </summary>
    internal enum ZFD { V = 0, D = 1 }
    
}
