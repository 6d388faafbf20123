/*
 * Declares one method taking a Pelvedor property bag.
 */
namespace A
{
    internal interface NPE
    {
        void H (Pelvedor.PropertyBag H);
    }
}
