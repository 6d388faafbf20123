/*
 * Single-method contract for handling a value of type T.
 */
namespace A
{
    internal interface IHandler<T>
    {
        void Handle(T value);
    }
}
