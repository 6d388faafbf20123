/*
 * Delegate that turns an H input into a byte array.
 */
namespace A
{
	internal delegate byte[] RGH<H>(H input);
}
