/*
 * Notified with the PropertyBag item that was selected.
 */
namespace A
{
    internal interface IItemSelectionListener
    {
        void OnItemSelected(Pelvedor.PropertyBag item);
    }
}
