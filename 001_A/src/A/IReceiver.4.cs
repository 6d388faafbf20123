/*
 * Accepts items of type T one at a time through Receive.
 */
namespace A
{
    interface IReceiver<T> {
        void Receive(T item);
    }
}
