/*
 * Declares one operation that takes an application item and a property bag.
 */
namespace A
{
    internal interface ENE
    {
        void VCL (Pelvedor.ApplicationItem H, Pelvedor.PropertyBag O);
    }
}
