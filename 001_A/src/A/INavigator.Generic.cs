/*
 * Contract for stepping through items with current position, count and reset.
 */
namespace A
{
    interface INavigator<T>
    {
        T Next(T item);
        T Previous(T item);
        T Current { get; set; }
        int Count { get; }
        int Index { get; }
        void Reset();
    }
}
