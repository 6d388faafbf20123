using Pelvedor;
using System.Collections.Generic;
namespace A
{
    internal interface LZW
    {
        void I(CMSListContent I);
        void I(string I);
        void I(Pelvedor.PropertyBag I);
        void I(CMSList I);
        void I(List<string> I);
        void I(List<Pelvedor.PropertyBag> I);
        void W(string I);
    }
}
