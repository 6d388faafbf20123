using Pelvedor;
using System.Collections.Generic;
namespace A
{
    internal interface LZW
    {
        void I(CMSListContent I);
        void I(string I);
        void I(KBE I);
        void I(VRE I);
        void I(List<string> I);
        void I(List<KBE> I);
        void W(string I);
    }
}
