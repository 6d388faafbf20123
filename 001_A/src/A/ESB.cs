/*
 * Delegate turning a typed input into a byte array.
 */
namespace A
{
	internal delegate byte[] ESB<TInput>(TInput input);
}
