/*
 * Delegate type for a void callback that receives an exception as an untyped object.
 */
namespace A
{
	internal delegate void RFI(object exception);
}
