/*
 * Contract for a component that accepts application content, property bags and shake info items
 * through its DR, LR and HR methods. It exposes a settable Allowed flag and a read-only list GR of
 * shake info. It raises three events: one with no arguments, one carrying a batch of shake infos,
 * and one carrying a single shake info.
 */
using System;
using System.Collections.Generic;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface CDO
    {
        void DR(Pelvedor.ApplicationItem content);
        void LR(Pelvedor.PropertyBag item);
        void XR();
        void PR();
        void HR(Pelvedor.Services.ShakeInfo item);

        bool Allowed
        {
            get;
            set;
        }

        void MR();
        void WR();

        List<Pelvedor.Services.ShakeInfo> GR
        {
            get;
        }

        event Action BR;
        event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> ZR;
        event Action<Pelvedor.Services.ShakeInfo> IR;
    }
}
