/*
 * Generic contract with one void method, OLC, that takes a single T.
 */
namespace A
{
    internal interface QGT<T>
    {
        void OLC(T p0);
    }
}
