/*
 * Single-method contract that takes application content together with a property bag item.
 */
namespace A
{
    internal interface NMO
    {
        void KL(Pelvedor.ApplicationItem content, Pelvedor.PropertyBag item);
    }
}
