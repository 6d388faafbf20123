/*
 * Declares a one-method contract whose O accepts a property bag item and returns nothing.
 */
namespace A
{
    internal interface ARO
    {
        void O(Pelvedor.PropertyBag item);
    }
}
