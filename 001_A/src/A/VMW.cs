/*
 * Boolean checks on objects, strings, GCE fields and WSInputParameter values.
 */
using Pelvedor;
using Pelvedor.Components;
using Pelvedor.DataModel;
namespace A
{
    internal interface VMW
    {
        bool I(object I);
        bool I(string I);
        bool W(string I);
        bool V(string I);
        bool J(GCE I);
        bool J(WSInputParameter I);
    }
}
