/*
 * Delegate that turns a value of type T into a byte array.
 */
namespace A
{
	internal delegate byte[] ByteSerializer<T>(T input);
}
