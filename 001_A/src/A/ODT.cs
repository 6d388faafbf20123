/*
 * Generic delegate that takes a fallback C and a DGT<T> and returns a C.
 */
namespace A
{
    internal delegate C ODT<T, C>(C fallback, DGT<T> request);
}
