/*
 * Generic single-method contract for accepting a value of type T.
 */
namespace A
{
    using Pelvedor;
    using CLU;

    internal interface IReceiver<T>
    {
        void Receive(T value);
    }
}
