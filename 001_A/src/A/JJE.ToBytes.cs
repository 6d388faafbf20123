/*
 * Delegate that turns an H value into a byte array.
 */
namespace A
{
    internal delegate byte[] JJE<H>(H input);
}
