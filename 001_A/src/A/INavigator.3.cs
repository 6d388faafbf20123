/*
 * Contract for stepping forward and back through items of type T.
 */
namespace A
{
    internal interface INavigator<T>
    {
        T Next(T item);
        T Previous(T item);
        T Current { get; set; }
        int Count { get; }
        int Index { get; }
        void Reset();
    }
}
