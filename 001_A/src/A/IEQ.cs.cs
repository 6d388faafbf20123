/*
 * Generic contract for anything that accepts items of type T one at a time.
 */
namespace A
{
    internal interface IReceiver<T>
    {
        void Receive(T item);
    }
}
