/*
 * Generic delegate mapping a byte array and a DGT<T> to a C.
 */
namespace A
{
    internal delegate C EDT<T, C> (byte[] input, DGT<T> request);
}
