/*
 * Declares navigation to a property-bag item within a given application.
 */
namespace A
{
    internal interface INavigationHandler
    {
        void Navigate(Pelvedor.ApplicationItem application, Pelvedor.PropertyBag item);
    }
}
