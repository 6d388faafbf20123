/*
 * Delegate selecting a list of items out of a data object.
 */
namespace A
{
    delegate System.Collections.Generic.IList<TItem> ItemsSelector<TData, TItem>(TData dataObject);
}
