/*
 * Generic single-method contract whose LP accepts a T value and returns nothing.
 */
namespace A
{
    internal interface CUO<T>
    {
        void LP(T value);
    }
}
