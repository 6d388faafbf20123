/*
 * Generic delegate that turns one T into a byte array.
 */
namespace A
{
    internal delegate byte[] ZGT<T>(T input);
}
