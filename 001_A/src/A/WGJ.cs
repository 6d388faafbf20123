/*
 * Delegate turning a value of type T into a byte array.
 */
namespace A
{
    delegate byte[] Serializer<T>(T input);
}
