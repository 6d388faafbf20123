/*
 * Turns an input value of type TInput into a byte array.
 */
namespace A
{
	internal delegate byte[] Serializer<TInput>(TInput input);
}
