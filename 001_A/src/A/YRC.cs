/*
 * Declares one method, T, that takes a Pelvedor.CMSListContent.
 */
using Pelvedor.DataModel;

namespace A
{
    interface YRC
    { 
        void T(Pelvedor.CMSListContent T);
    }
}
