/*
 * Contract for a consumer that accepts one item of type T.
 */
namespace A
{
    interface IReceiver<T>
    {
        void Receive(T item);
    }
}
