/*
 * Delegate that converts a typed input into a byte array.
 */
namespace A
{
    internal delegate byte[] UEO<TInput>(TInput input);
}
