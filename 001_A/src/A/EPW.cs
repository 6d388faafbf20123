/*
 * Declares a value converter and the load states of an item.
 */
namespace A
{
    internal interface IUnitConversion
    {
        object Convert(object value);
    }
    internal enum ItemState
    {
        None,
        Loading,
        Loaded,
        Refreshing,
        Failed,
        Cancelled
    }
}
