/*
 * Declares a generic contract with one method that accepts a value of type T.
 */
namespace A
{
    interface UGB<T>
    {
        void YG(T value);
    }
}
