/*
 * Like EDT, but it adds an out byte array, which the callee must assign before returning.
 */
namespace A
{
    internal delegate C HDT<T, C>(byte[] input, DGT<T> request, out byte[] compressed);
}
