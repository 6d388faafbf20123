/*
 * Delegate that serializes an input of type T into a byte array.
 */
namespace A
{
    internal delegate byte[] InputSerializer<T>(T input);
}
